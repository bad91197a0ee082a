/*
 * The input screen's objects, together with its print operation settings.
 */
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class InputSettings : MLDataBase
    {
        /// <summary>
        /// With XmlArrayItem, the list can hold Input and Circle items, and each one is read back
        /// as its own type.
        /// </summary>
        [XmlArrayItem(Type = typeof(Input))]
        [XmlArrayItem(Type = typeof(Circle))]
        public ArrayOfInputObject InputObjects { get; set; }
        public PrintOperationSettings PrintOperationSettings { get; set; }
    }
}
