// Stand-in for the store SDK (Oculus.Platform): initialisation and the entitlement check.
// It always answers that the user is not entitled; only a test's own call (Host.SetEntitled)
// makes it answer otherwise. Replies come on the next frame, as the SDK's callbacks do.
using System.Collections.Generic;

namespace Oculus.Platform.Models
{
    public class Error
    {
        public string Message { get; internal set; }
    }
}

namespace Oculus.Platform
{
    public class Message
    {
        public delegate void Callback(Message message);
        internal Models.Error error;
        public bool IsError => error != null;
        public Models.Error GetError() => error;
    }

    public class Request
    {
        internal static readonly List<(Request, Message.Callback)> pending = new List<(Request, Message.Callback)>();
        internal Message reply;
        public Request OnComplete(Message.Callback callback)
        {
            pending.Add((this, callback));
            return this;
        }

        internal static void Deliver()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (var (request, callback) in now) callback(request.reply);
        }
    }

    public static class Core
    {
        internal static bool initialized;
        public static Request AsyncInitialize(string appId = null)
        {
            initialized = true;
            return new Request { reply = new Message() };
        }
    }

    public static class Entitlements
    {
        internal static bool entitled;
        public static Request IsUserEntitledToApplication() => new Request
        {
            reply = new Message { error = Core.initialized && entitled ? null : new Models.Error { Message = "User is not entitled to this application" } }
        };
    }
}
