/*
 * Attribute carrying one name, set by its constructor and readable only through Name.
 */
using System;

namespace CanonPRLib
{
    public class UserNameAttribute : Attribute
    {
        private string _name;

        public UserNameAttribute(string Name)
        {
            _name = Name;
        }

        public String Name
        {
            get
            {
                return _name;
            }
        }
    }
}
