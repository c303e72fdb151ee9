/*
 * Bridges Unity and the Android host activity with plain strings. An incoming message is loaded
 * into one reused input stream, and its leading id picks a handler added through Register. An
 * outgoing message is serialized into one reused output stream and passed to a static Java method.
 * Because both streams are single shared instances, each call overwrites the previous message's
 * contents.
 */
using System;
using System.Collections.Generic;
using StringMsg;
using UnityEngine;

namespace Logics
{
    public class AndroidPlugin
    {
        private readonly Dictionary<int, Action<StringIntputStream>> _routes;
        private readonly StringIntputStream _intputStream;
        private readonly StringOutputStream _outputStream;

        public readonly int OsVersion;

        public AndroidPlugin()
        {
            _routes = new Dictionary<int, Action<StringIntputStream>>();
            _intputStream = new StringIntputStream();
            _outputStream = new StringOutputStream();
            using (AndroidJavaClass vClass = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                // Read once from android.os.Build.VERSION.SDK_INT, so this holds the device's
                // Android API level.
                OsVersion = vClass.GetStatic<int>("SDK_INT");
            }
        }

        public void OnReceive(string msg)
        {
            _intputStream.Reset(msg);
            var id = _intputStream.ReadId();
            Action<StringIntputStream> op;
            // A message whose id has no registered handler is dropped without any error.
            if (_routes.TryGetValue(id, out op))
            {
                op(_intputStream);
            }
        }

        public void Send(IPackable msg)
        {
            _outputStream.Clear();
            msg.Pack(_outputStream);
            using (AndroidJavaClass vClass = new AndroidJavaClass("com.talverex.onepercent.MainActivity"))
            {
                vClass.CallStatic("receiveMsg", _outputStream.ToString());
            }
        }
        
        public string Pack(IPackable msg)
        {
            _outputStream.Clear();
            msg.Pack(_outputStream);
            // Serializes the message exactly as Send does but returns the string instead of
            // passing it to Java.
            return _outputStream.ToString();
        }

        public void Register(int id, Action<StringIntputStream> op)
        {
            // Indexer assignment replaces any handler already registered for the same id instead
            // of throwing.
            _routes[id] = op;
        }

        public void UnRegister(int id)
        {
            _routes.Remove(id);
        }

        public void Clear()
        {
            _routes.Clear();
        }
    }
}
