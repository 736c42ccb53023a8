// Stand-in for the id.net SDK's ServerException: a failed connection to the server, which never happens here since there is no network.
using System;

public class ServerException : Exception { }
