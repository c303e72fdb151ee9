/*
 * Reads length-prefixed messages from the gate socket using asynchronous receives. Reads alternate
 * between a fixed-size head, which yields the body length, and the body. Each body is decoded into
 * a message object and queued on Gate. Every read lands at the start of one shared buffer, partial
 * reads continue where they stopped, and failed reads are retried a few times before the
 * connection is reported lost. After the first BeginRecv, the callbacks keep the loop running.
 */
using System;
using System.IO;
using System.Net.Sockets;

using NetMsg;
using NetWorkMsg;
using Logics.Auxiliary;

namespace Logics.Gates
{
    public class Recver
    {
        #region 静态域

        enum State {ReadHead, ReadMessage}

        #endregion

        #region 成员域
        
        /// <summary>
        /// Bytes wanted for the current read: either the head size or the body length taken from
        /// the last head.
        /// </summary>
        int                  _length;
        State                _state;
        readonly RecvInfo    _recvInfo;
        readonly RecverStream _buffer;
        readonly MemoryStream _stream;

        #endregion

        #region 构造函数

        public Recver()
        {
            _length = 0;
            _state = State.ReadHead;
            _recvInfo = new RecvInfo(0, 0);
            _buffer = new RecverStream(MessageConst.StreamBufferSize);
            // The stream wraps the same array the socket fills, so parsing reads the bytes just
            // received.
            _stream = new MemoryStream(_buffer.Buffer);
        }

        #endregion

        #region 主体

        public void BeginRecv(int length = MessageConst.MessageHeadSize)
        {
            _length = length;
            // Each read starts at offset 0 of the buffer, so the requested length must fit in
            // StreamBufferSize.
            _buffer.Clear();
            _recvInfo.Reset(_length);
            Gate.Socket.BeginReceive(_buffer.Buffer, 0, _length, SocketFlags.None, RecvCallBack, null);
        }
        
        // 异步读取结束回调，读取尽可能多的数据
        bool CheckReadComplete(IAsyncResult ar)
        {
            int size = Gate.Socket.EndReceive(ar, out var error);
            // Gate.Close aborts the pending read; a retry on the closed socket would throw.
            if (error == SocketError.OperationAborted) return false;
            // 读取失败
            if (error != SocketError.Success)
            {
                Logic.Instance.Logger.LogError("读取消息时发生错误", error);
                // Retries the same range up to three times before reporting the connection lost.
                if (_recvInfo.CheckTimes())
                    Gate.Socket.BeginReceive(_buffer.Buffer, _recvInfo.Offset, _recvInfo.Length, SocketFlags.None, RecvCallBack, null);
                else Notifier.Dispatch(Notice.Lost);
                return false;
            }
            // 连接断开
            if (size == 0)
            {
                // A zero-byte read means the peer closed the connection.
                Notifier.Dispatch(Notice.Lost);
                return false;
            }
            // 读取成功，判断是否读取完毕
            _buffer.Recvered += size;
            if (_buffer.Recvered >= _length) return true;
            // 读取不完整，继续读取
            int need                               = _length - _buffer.Recvered;
            _recvInfo.Reset(need, _buffer.Recvered);
            Gate.Socket.BeginReceive(_buffer.Buffer, _buffer.Recvered, need, SocketFlags.None, RecvCallBack, null);
            return false;
        }
        
        // 异步读取结束回调
        void RecvCallBack(IAsyncResult ar)
        {
            if (!CheckReadComplete(ar)) return;
            // 重置指针到头部
            _stream.Position = 0;
            switch (_state)
            {
                case State.ReadHead:
                    // 解析协议头
                    _length = UnPackAuxiliary.ReadHead(_stream);
                    // Once the head is parsed, the next read fetches exactly the body length.
                    _state = State.ReadMessage;
                    BeginRecv(_length);
                    break;
                case State.ReadMessage:
                    Decode(_stream);
                    // After decoding, the loop goes back to reading the next head.
                    _length = MessageConst.MessageHeadSize;
                    _state = State.ReadHead;
                    BeginRecv(_length);
                    break;
            }
        }

        #endregion

        void Decode(MemoryStream stream)
        {
            uint id = UnPackAuxiliary.ReadId(stream);
            MessageRouteInfo info = MessageRouter.GetRouteInfo(id);
            // Ids without a route are skipped, and the receive loop carries on.
            if (info == null) return;
            // The routed type needs a parameterless constructor.
            var msg = (IUnPackable) Activator.CreateInstance(info.Type);
            msg.UnPack(stream);
            // Runs on the socket callback thread; Gate handles the message later in its own
            // Update.
            Gate.OnRecvedMsg(new ServerMsgInfo{ Id = id, Route = info, Msg = msg});
        }

        #region 接收信息记录

        private class RecverStream
        {
            public readonly byte[] Buffer;
            /// <summary>
            /// Bytes received so far for the current read.
            /// </summary>
            public int Recvered;
            public RecverStream(int size)
            {
                Buffer = new byte[size];
                Recvered = 0;
            }
            public void Clear() { Recvered = 0; }
        }
        
        private class RecvInfo
        {
            public int Length;
            public int Offset;
            const int _maxTry = 3;
            int _times;
            public RecvInfo(int len, int offset = 0)
            {
                Reset(len, offset);
            }
            public bool CheckTimes()
            {
                // Three retries are allowed after failures; the fourth failure returns false.
                if (_times >= _maxTry) return false;
                _times++;
                return true;
            }
            public void Reset(int len, int offset = 0)
            {
                Length = len;
                Offset = offset;
                // Any progress resets the retry count.
                _times = 0;
            }
        }
        #endregion
    }
}
