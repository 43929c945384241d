/*
 * Joins dictionary pairs into a query string, encrypts it and URL-escapes the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace PriveLio
{
    public static class WWWPriveLio
    {
        public static string GetParametar(Dictionary<string, string> dic)
        {
            string param = string.Empty;
            foreach (KeyValuePair<string,string> kv in dic)
            {
                param += kv.Key + "=" + kv.Value + "&";
            }

            // Strips the trailing "&"; the dictionary needs at least one entry, or the length
            // passed becomes -1.
            return WWW.EscapeURL(Encryptor.Encrypt(param.Substring(0,param.Length-1)));
        }
    }
}
