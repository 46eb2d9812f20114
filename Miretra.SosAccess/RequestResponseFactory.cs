/*
 * Maps root element names to message classes so an incoming XML document can become the matching
 * object. The map is built once, on first use of Instance, by scanning this assembly for
 * ISosAccessSerializable types. BuildObject then calls the type's XmlElement constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Miretra.SosAccess
{
    internal class RequestResponseFactory
    {
        /// <summary>
        /// Created lazily by Instance on first access and reused afterwards.
        /// </summary>
        private static RequestResponseFactory instance = null;

        public static RequestResponseFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RequestResponseFactory();
                }
                return instance;
            }
        }

        Dictionary<String, Type> availableClasses = new Dictionary<string, Type>(5);

        RequestResponseFactory()
        {
            Type[] typeCollection = Assembly.GetExecutingAssembly().GetTypes();
            for (int i = 0; i < typeCollection.Length; i++)
            {
                Type typeItem = typeCollection[i];
                if (typeItem.GetInterface("ISosAccessSerializable") != null)
                {
                    // Each serializable type needs a public parameterless constructor here and a
                    // unique element name, since Dictionary.Add throws on a duplicate key.
                    ISosAccessSerializable typeItemInstance = (ISosAccessSerializable)Activator.CreateInstance(typeItem);
                    String elementName = typeItemInstance.GetElementName();
                    availableClasses.Add(elementName, typeItem);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown root name. For a known one, such as "pingresponse", the
        /// result is new PingResponse(objectElement).
        /// </summary>
        public ISosAccessSerializable BuildObject(String typeId, XmlElement objectElement)
        {
            if (availableClasses.ContainsKey(typeId))
            {
                Type objectType = availableClasses[typeId];
                return (ISosAccessSerializable)Activator.CreateInstance(objectType, objectElement);
            }
            else 
                return null;
        }
    }
}
