/*
 * Writes one message at a time to the gate socket, as a frame of head plus packed body. Send packs
 * the message after room for the head, writes the body length into the head and starts an
 * asynchronous send. SendCallBack continues partial sends, retries failures a few times and
 * returns to Idle once every byte is out. Callers must wait for IsIdle, as Gate.DoSender does,
 * because all sends share one buffer.
 */
using System;
using System.IO;
using System.Net.Sockets;

using NetMsg;
using NetWorkMsg;
using Logics.Auxiliary;

namespace Logics.Gates
{
    public class Sender
    {
        #region 成员域
        
        enum State {Idle, Sending}
        
        /// <summary>
        /// Bytes confirmed sent for the current frame.
        /// </summary>
        int                  _sended;
        State                _state;
        readonly MemoryStream _buffer;
        readonly SendInfo    _sendInfo;

        #endregion
        
        #region 构造函数

        public Sender()
        {
            _buffer = new MemoryStream(MessageConst.StreamBufferSize);
            _state = State.Idle;
            _sended = 0;
            _sendInfo = new SendInfo(0, 0);
        }

        #endregion

        #region 主体
        
        public bool IsIdle => _state == State.Idle;
        // 发送前写入长度
        public void Send(IPackable msg)
        {
            // 跳过头部
            _buffer.Position = MessageConst.MessageHeadSize;
            // Pack writes after the reserved head. The buffer was emptied after the previous send,
            // so Length becomes head plus body.
            msg.Pack(_buffer);
            // 回退指针
            int size = (int)_buffer.Length;
            int len = size - MessageConst.MessageHeadSize;
            _buffer.Position = 0;
            _buffer.WriteByte((byte)(len >> 8));
            // Two bytes, high byte first: a 300-byte body writes 0x01 then 0x2C, and the field
            // covers lengths only up to 65535.
            _buffer.WriteByte((byte)(len & 0xff));
            _buffer.Position = 0;
            // 发送数据
            _sended = 0;
            _state = State.Sending;
            _sendInfo.Reset(size);
            // GetBuffer exposes the stream's array without copying, and only the first size bytes
            // are sent.
            Gate.Socket.BeginSend(_buffer.GetBuffer(), 0, size, SocketFlags.None, SendCallBack, null);
        }

        void SendCallBack(IAsyncResult ar)
        {
            _sended += Gate.Socket.EndSend(ar, out var error);
            // Gate.Close aborts the pending send; a retry on the closed socket would throw.
            if (error == SocketError.OperationAborted) return;
            // 发送信息失败
            if (error != SocketError.Success)
            {
                Logic.Instance.Logger.LogError("发送消息时发生错误", error);
                // Retries the same range up to three times before reporting the connection lost.
                if (_sendInfo.CheckTimes())
                    Gate.Socket.BeginSend(_buffer.GetBuffer(), _sendInfo.Offset, _sendInfo.Length, SocketFlags.None, SendCallBack, null);
                else Notifier.Dispatch(Notice.Lost);
                return;
            }
            // 发送成功
            if (_sended < _buffer.Length)
            {
                int restSend = (int)_buffer.Length - _sended;
                // 发送不完整，继续发送
                _sendInfo.Reset(restSend, _sended);
                // Example: after 40 bytes of a 100-byte frame are sent, sending continues with the
                // remaining 60 bytes from offset 60.
                Gate.Socket.BeginSend(_buffer.GetBuffer(), _sended, restSend, SocketFlags.None, SendCallBack, null);
                return;
            }
            // 发送完整，归位流指针
            _buffer.Position = 0;
            // Emptying the stream makes the next Send's Length start again from the head.
            _buffer.SetLength(0);
            _state = State.Idle;
        }

        #endregion

        #region 发送缓存
        
        private class SendInfo
        {
            public int Length;
            public int Offset;
            private const int _maxTry = 3;
            int _times;
            public SendInfo(int len, int offset = 0)
            {
                Reset(len, offset);
            }
            public bool CheckTimes()
            {
                // Three retries are allowed; Reset after any progress restores them.
                if (_times >= _maxTry) return false;
                _times++;
                return true;
            }
            public void Reset(int len, int offset = 0)
            {
                Length = len;
                Offset = offset;
                _times = 0;
            }
        }

        #endregion
    }
}
