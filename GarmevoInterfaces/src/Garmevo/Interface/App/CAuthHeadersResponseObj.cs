/*
 * Result holder with a success flag, an opaque native pointer and web headers.
 */
using System.Net;
using System;

namespace Garmevo.Interface.App
{
    public class CAuthHeadersResponseObj
    {
        public bool _bSuccess;
        public IntPtr _userObject;
        public WebHeaderCollection _webHeaders; // WebHeaderCollection
    }
}
