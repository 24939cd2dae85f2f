using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class WorksetManagerSetting
    {

        public static WorksetManagerSetting GetDefault()
        {
            return new WorksetManagerSetting();
        }
    }
}
