// Stands in for GPresto's GPUtils (the anti-cheat SDK's device id). The id is a stable value
// made from this machine and user, in the usual GUID form.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GPresto.Protector.Common
{
    public static class GPUtils
    {
        public static string GPUUID()
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
            return new Guid(hash).ToString();
        }
    }
}
