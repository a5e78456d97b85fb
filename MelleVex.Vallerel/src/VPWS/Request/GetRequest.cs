/*
 * Request for one item, identified by string properties that can be filled from a URL query string
 * and written back out as one. Keys are matched to property names by capitalizing their first
 * letter, so publisher sets Publisher. The static check and the parsing constructor walk the query
 * the same way. The check fails on any bad pair, while the constructor skips it and also
 * URL-decodes values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MelleVex.Vallerel.VPWS.Request {
	public class GetRequest : RequestBase {
		/// <summary>
		/// Text after the first ? is parsed, or the whole string if there is none, since IndexOf
		/// then gives -1. An empty pair, a pair without =, or a key that names no public property
		/// makes the check return false. SessionKey is internal, so it is not found either. A value
		/// that holds = keeps only the part before its second =.
		/// </summary>
		public static bool IsValidGetRequest(string request) {
			try {
				GetRequest r = new GetRequest();

				request = request.Replace("&amp;", "&");
				request = request.Substring(request.IndexOf("?") + 1);
				string[] properties = request.Split('&');
				foreach (string property in properties) {
					try {
						string[] parameters = property.Split('=');
						string keyFirstCharacter = parameters[0].Substring(0, 1).ToUpperInvariant();
						string keyRest = parameters[0].Remove(0, 1);
						string key = keyFirstCharacter + keyRest;

						PropertyInfo propInfo = r.GetType().GetProperty(key);
						propInfo.SetValue(r, parameters[1], null);
					}
					catch {
						return false;
					}
				}
			}
			catch {
				return false;
			}
			return true;
		}

        public string Publisher { get; set; }
        public string Name { get; set; }
		public string Domain { get; set; }
		public string Context { get; set; }
		public string Type { get; set; }

		public GetRequest() {
        }

        public GetRequest(string request)
        {
            try
            {
                request = request.Replace("&amp;", "&");
                request = request.Substring(request.IndexOf("?") + 1);
                string[] properties = request.Split('&');
                foreach (string property in properties)
                {
                    try
                    {
                        string[] parameters = property.Split('=');
                        string keyFirstCharacter = parameters[0].Substring(0, 1).ToUpperInvariant();
                        string keyRest = parameters[0].Remove(0, 1);
                        string key = keyFirstCharacter + keyRest;

                        PropertyInfo propInfo = GetType().GetProperty(key);
                        propInfo.SetValue(this, System.Web.HttpUtility.UrlDecode(parameters[1]), null);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Writes each non-empty public property as a lowercased name=value pair joined by &amp;,
		/// without URL-encoding; every public property must be a string, since each value is cast.
		/// Publisher abc and Name x give publisher=abc&amp;name=x, and that output parses back
		/// through the constructor. Pair order follows GetProperties, which is not guaranteed.
		/// </summary>
		public override string ToString() {
			string str = string.Empty;
			PropertyInfo[] properties = this.GetType().GetProperties();
			foreach (PropertyInfo property in properties) {
				string val = (string)property.GetValue(this, null);
				if (!string.IsNullOrEmpty(val)) {
					str += property.Name.ToLower() + "=" + val + "&";
				}
			}
			if (str.Length > 0) {
				// Drops the trailing & left after the last pair.
				str = str.Remove(str.Length - 1);
			}
			return str;
		}
	}
}
