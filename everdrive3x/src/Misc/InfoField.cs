/*
 * A key/value pair. ToString joins the raw strings with " : ", while Key and Val return trimmed
 * copies and throw if their value is null, as after the private constructor.
 */
using System;

namespace everdrive3x.Misc
{
    class InfoField
    {
        string key;
        string val;

        private InfoField()
        {
        }

        public InfoField(string k, string v)
        {
            key = k;
            val = v;
        }

        public override string ToString()
        {
            return key + " : " + val;
        }

        public string Key
        {
            get
            {
                return key.Trim();
            }
        }

        public string Val
        {
            get
            {
                return val.Trim();
            }
        }


    }
}
