using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace aldetor.server
{
    /// <summary>
    /// Splits text holding consecutive JSON objects into one ServerMessage per outermost object,
    /// tracking only braces, quotes and escapes.
    /// </summary>
    public class ServerMessageSeperator
    {
        private bool parseString = false;
        private System.IO.StringReader json;
        /// <summary>
        /// Count of open braces outside strings: 0 between messages, 1 inside a top-level object.
        /// </summary>
        private int objDepth = 0;
        /// <summary>
        /// True after '{' or ',' and false after ':', so a closing quote knows whether it ended a
        /// key.
        /// </summary>
        private bool isKey = false;
        private StringBuilder currentObject;
        private string currentType = string.Empty;
        private string lastKey = string.Empty;
        private StringBuilder currentString;
        
        /// <summary>
        /// Gains one entry each time an outermost object closes, in text order.
        /// </summary>
        public List<ServerMessage> ServerMessages = new List<ServerMessage>();
        
        public ServerMessageSeperator(string _text)
        {
            json = new System.IO.StringReader(_text);        
        }

        // Returns false if there is no data left in the text
        public bool Next()
        {
            int nextUnicodesChar = json.Read();
            if (nextUnicodesChar == -1)
            {
                return false;
            }
            char nextChar = System.Convert.ToChar(nextUnicodesChar);
            
            // copy current char into the object buffer if we are inside an object
            if (currentObject != null)
            {
                // Appended before the switch so the closing '}' is already in the buffer when the
                // message is built.
                currentObject.Append(nextChar);
            }

            switch (nextChar)
            {
                case '{':
                    // do nothing if we are inside a string parse operation
                    if (!parseString)
                    {
                        ++objDepth;
                        // create a new object if this is the outermost object
                        if (objDepth == 1)
                        {
                            // The '{' went to the previous buffer above, so it is added again
                            // here.
                            currentObject = new StringBuilder();
                            currentObject.Append(nextChar);
                            // Reset so an object without a "type" key does not inherit the
                            // previous one.
                            currentType = string.Empty;
                        }
                            
                        // We are now in a key of this object
                        isKey = true;
                    }
                    break;
                case '}':
                    // do nothing if we are inside a string parse operation
                    if (!parseString)
                    {
                        // decrement the object depth and add the object to list of messages
                        // when we are out of all objects
                        --objDepth;
                        if (objDepth == 0)
                        {
                            ServerMessages.Add(new ServerMessage{
                                Type = currentType,
                                Json = currentObject.ToString()
                            });
                        }
                    }
                    break;
                case ':':
                    // do nothing if we are inside a string parse operation
                    if (!parseString)
                    {
                        // exit key state
                        isKey = false;
                    }
                    break;
                case ',':
                    // do nothing if we are inside a string parse operation
                    if (!parseString)
                    {
                        // entery key state
                        isKey = true;
                    }
                    break;
                case '"':
                    // toggle if we are parsing a string
                    parseString = !parseString;
                    
                    if (parseString)
                    {
                        // initialize string parsing
                        currentString = new StringBuilder();
                    }
                    else if (isKey)
                    {
                        lastKey = currentString.ToString();
                    }
                    else if (lastKey.Equals("type") && objDepth == 1)
                    {
                        // lastKey also tracks nested keys, hence the depth check.
                        currentType = currentString.ToString();
                    }
                    break;
            }


            // if we are parsing a string serialize it into the current buffer
            if (parseString)
            {
                // we avoid adding the leading quotation mark, as we de-toggle
                // parseString after adding the char
                if (currentString.Length > 0 || nextChar != '"')
                {
                    // Skips only the opening quote: the buffer is empty and the char is '"' only
                    // then.
                    currentString.Append(nextChar);
                }

                // if we find an escape sequence be put follow it through
                if (nextChar == '\\')
                {
                    // Consuming the escaped char here keeps an escaped quote from toggling
                    // parseString; both chars stay, so a\"b is kept as a\"b.
                    nextUnicodesChar = json.Read();
                    if (nextUnicodesChar == -1)
                    {
                        return false;
                    }
                    nextChar = System.Convert.ToChar(nextUnicodesChar);
                    currentObject.Append(nextChar);
                    currentString.Append(nextChar);
                }
            }
            
            return true;
        }
    }
}
