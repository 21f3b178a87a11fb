/*
 * Holds a fixed name and address pair for a discovered device and builds a label from them,
 * falling back to the address alone when the name is blank.
 */
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class BluetoothSmartDevice
    {
        private String _name;
        private String _address;

        public String Name
        {
            get
            {
                return _name;
            }
        }

        public String Address
        {
            get
            {
                return _address;
            }
        }

        public String Display
        {
            get
            {
                // A name of only spaces counts as blank; for example name "Gate" and address "A1"
                // give "Gate[A1]", with no space before the bracket.
                if (!String.IsNullOrWhiteSpace(_name))
                {
                    return _name + "[" + _address + "]";
                }
                else
                {
                    return _address;
                }
            }
        }

        public BluetoothSmartDevice(String name, String address)
        {
            _name = name;
            _address = address;
        }
    }
}
