/*
 * Keeps a flag set of PropertyToExport values in a single field that starts at the enum's default
 * value. Contains is true only when every bit of the argument is set; Add sets bits and Remove
 * clears them.
 */
using System;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class PropertiesToExport
    {

        public bool Contains(PropertyToExport propertyToExport)
        {
            return (_propertiesToExport & propertyToExport) == propertyToExport;
        }

        public void Remove(PropertyToExport propertyToExport)
        {
            _propertiesToExport &= ~propertyToExport;
        }

        public void Add(PropertyToExport propertyToExport)
        {
            _propertiesToExport |= propertyToExport;
        }

        private PropertyToExport _propertiesToExport;

    }
}
