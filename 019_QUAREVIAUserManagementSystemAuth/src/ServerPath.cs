/*
 * Serializable pair of public fields, Server and Path, both null until set.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public class ServerPath
    {
        public string Server;
        public string Path;
    }
}
