/*
 * Hashes a string with MD5 over its UTF-8 bytes and returns the 16-byte digest as 32 lowercase hex
 * characters.
 */
#region using
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using RenriLia.SMA.Driver;
using System.Timers;
using BOSCommon.Node.Common;
using System.Text;
using BOSCommon.Drivers;
using BOSCommon.Log.Data;
using System.Runtime.CompilerServices;
#endregion

namespace RenriLia.SMA.Common;

public static class Helpers {
   public static string GetMD5Hash(string input) {
      System.Security.Cryptography.MD5CryptoServiceProvider MD5_ = new System.Security.Cryptography.MD5CryptoServiceProvider();
var bytes = System.Text.Encoding.UTF8.GetBytes(input);
        bytes = MD5_.ComputeHash(bytes);
        var sb = new System.Text.StringBuilder();
        foreach (var b in bytes) {
           // Each byte becomes exactly two hex digits, so 0x0A gives "0a" and the result length
           // stays fixed at 32.
           sb.Append(b.ToString("x2").ToLower());
        }
        return sb.ToString();
   }
}
