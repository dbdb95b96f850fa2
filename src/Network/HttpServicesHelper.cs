/*
 * Rebuilds GET URLs so that null placeholder arguments are dropped, tests exceptions for 401 and
 * 403 status codes, and reports network availability. HttpWebException carries the status code
 * that those tests inspect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Net.NetworkInformation;
using LiveCapture.Helpers;

namespace LiveCapture.Network
{
    public static class HttpServicesHelper
    {
        public static string RemoveNullsFromGetApi(string api, params object[] args)
        {
            Logger.Info("Enter");
            var notNullParams = new List<string>();
            // The api must contain '?'; without it this index throws IndexOutOfRangeException.
            var apiArg = api.Split('?')[1]
                          .Split('&');
            for (int j = 0; j < apiArg.Length; j++)
            {
                string parName = apiArg[j].Split('=')[0];
                // Each parameter needs an '='; otherwise this index throws.
                string parValue = apiArg[j].Split('=')[1];
                // args is indexed by the parameter's position, not by a placeholder count. For
                // example, "items?x={x}&y=5&z={z}" with args {null, null, 7} gives
                // "items?y=5&z=7".
                if (parValue.StartsWith("{") && parValue.EndsWith("}"))
                {
                    if (args[j] == null)
                        continue;
                    else
                        parValue = args[j].ToString();
                }
                notNullParams.Add(new StringBuilder(parName).Append("=").Append(parValue).ToString());
            }

            return new StringBuilder(api.Split('?')[0]).Append("?").Append(string.Join("&", notNullParams)).ToString();
        }

        public static bool IsUnauthorizedException(Exception ex)
        {
            Logger.Info("Enter");
            HttpWebException httpException = ex as HttpWebException;
            // This is false for any exception that is not an HttpWebException, including null.
            return httpException != null && httpException.HttpStatusCode == HttpStatusCode.Unauthorized;
        }

        public static bool IsForbidden(Exception ex)
        {
            Logger.Info("Enter");
            HttpWebException httpException = ex as HttpWebException;
            return httpException != null && httpException.HttpStatusCode == HttpStatusCode.Forbidden;
        }

        public static bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }

    /// <summary>
    /// A WebException that carries the HTTP status code which the two exception tests above compare
    /// against.
    /// </summary>
    public class HttpWebException : WebException
    {
        public HttpStatusCode HttpStatusCode { get; set; }
        public HttpWebException(string message, HttpStatusCode statusCode) : base(message)
        {
            this.HttpStatusCode = statusCode;
        }
    }
}
