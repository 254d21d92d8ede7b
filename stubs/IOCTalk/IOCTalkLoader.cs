// Stand-in for the remote-communication library: opens the connection that the app config names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;

using BSAG.IOCTalk.Common.Interface.Communication;

namespace BSAG.IOCTalk.Communication.Common.Factory
{
    public static class IOCTalkLoader
    {
        /// <summary>
        /// Reads the section "IOCTalk" (host, port, session) of the app config, connects to the service,
        /// creates the session class and gives each of its interface properties a remote proxy.
        /// Throws when the service cannot be reached.
        /// </summary>
        public static IList<IGenericCommunicationService> InitFromAppConfig()
        {
            IDictionary settings = (IDictionary)ConfigurationManager.GetSection("IOCTalk");
            if (settings == null)
            {
                throw new ConfigurationErrorsException("The app config has no section IOCTalk.");
            }

            string sessionName = (string)settings["session"];
            Type sessionType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(sessionName))
                .FirstOrDefault(t => t != null);
            if (sessionType == null)
            {
                throw new ConfigurationErrorsException("Session class not found: " + sessionName);
            }

            TcpCommunicationService connection = new TcpCommunicationService(
                (string)settings["host"], int.Parse((string)settings["port"]));

            object session = Activator.CreateInstance(sessionType);
            foreach (PropertyInfo property in sessionType.GetProperties())
            {
                if (property.PropertyType.IsInterface && property.CanWrite)
                {
                    property.SetValue(session, connection.CreateProxy(property.PropertyType));
                }
            }

            return new List<IGenericCommunicationService> { connection };
        }
    }
}
