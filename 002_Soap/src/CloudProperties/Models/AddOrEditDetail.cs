/*
 * Pairs one object of any type with three independent Modify_ flags, each false unless set.
 */
namespace Soap.CloudProperties.Models
{
    public class AddOrEditDetail<T>
    {
        public T MainObject { get; set; }

        public bool Modify_Content { get; set; }

        public bool Modify_Name { get; set; }

        public bool Modify_Full { get; set; }
    }
}
