/*
 * Lists the tag kinds; the name of Project is sent as text when TagManager loads project tags.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Soap.Mapping;
using Soap.Models;


namespace Soap.Tags
{
  public enum TagType
  {
    Project,
    User,
  }
}
