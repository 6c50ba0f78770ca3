/*
 * Reads one XML element at the reader's current position. If its name matches tag, each attribute
 * is stored as a key/value entry and the element's text goes to Body. The reader is closed
 * whenever no exception occurs, even when the name does not match, and any exception makes the
 * method return false.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Utils
{
    public class XMLNodeReader : Dictionary<string, string>
    {
        public string Body = "";

        public bool Parse(XmlTextReader reader, string tag)
        {
            try
            {
                if (reader.Name == tag)
                {
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        { // Read the attributes.
                            this[reader.Name] = reader.Value;
                        }
                        // The reader must move back to the element node before ReadString can read
                        // the element's content.
                        reader.MoveToElement();
                    }
                    Body = reader.ReadString();
                }
                reader.Close();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
