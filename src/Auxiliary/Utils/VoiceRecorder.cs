/*
 * Records mono microphone audio at 8000 Hz for at most 30 seconds and converts it to and from
 * Speex narrowband data. Start begins a recording, and Stop returns the samples captured so far.
 * DataToBuffer turns those samples into 16-bit values and encodes them, while ByteToData decodes
 * received bytes back to floats. All buffers are allocated once in the constructor and reused, so
 * each call writes over the previous NetMsgBuffer or sample data.
 */
using NetWorkMsg;
using NSpeex;
using UnityEngine;

namespace Auxiliary.Utils
{
    public class VoiceRecorder
    {
        public VoiceRecorder()
        {
            _buffer = new NetMsgBuffer
            {
                Data = new byte[_bufferMaxSize]
            };
            _fBuffer = new float[_sBufferMaxSize];
            _sBuffer = new short[_sBufferMaxSize];
            _encoder = new SpeexEncoder(BandMode.Narrow);
            _decoder = new SpeexDecoder(BandMode.Narrow, true);
            // -1 marks that no recording is in progress, and Stop returns null while it is set.
            _startTime = _invalidTime;
        }

        public void Start()
        {
            // null selects the default microphone, and any earlier recording is ended first.
            Microphone.End(null);
            _startTime = Time.time;
            _audio = Microphone.Start(null, false, _maxRecordSec, RecordFrequency);
        }

        public float[] Stop()
        {
            // The sample position is read before End stops the device.
            var sec = Microphone.GetPosition(null);
            var endTime = Time.time;
            Microphone.End(null);

            if (_startTime == _invalidTime || _audio == null)
            {
                return null;
            }

            // Recordings shorter than _minInterval seconds return null.
            if (endTime - _startTime < _minInterval)
            {
                return null;
            }

            _audio.GetData(_fBuffer, 0);
            var rtn = new float[sec];
            // Example: 3 s of recording gives position 24000, so 24000 samples are copied.
            System.Array.Copy(_fBuffer, rtn, sec);
            _startTime = _invalidTime;
            return rtn;
        }

        public NetMsgBuffer DataToBuffer(float[] data)
        {
            if (data == null)
            {
                _buffer.Clear();
            }
            else
            {
                ToShortArray(data);
                // Used becomes the encoded byte count, and only the first data.Length samples of
                // _sBuffer are encoded.
                _buffer.Used = _encoder.Encode(_sBuffer, 0, data.Length, _buffer.Data, 0, _bufferMaxSize);
            }

            return _buffer;
        }

        public float[] ByteToData(byte[] input)
        {
            var data = new float[_decoder.Decode(input, 0, input.Length, _sBuffer, 0, false)];
            ToFloatArray(data);
            return data;
        }
        private void ToShortArray(float[] input)
        {
            var len = input.Length;
            for (var i = 0; i < len; ++i)
            {
                // Example: 0.5 becomes 16383, and the clamp keeps inputs beyond ±1 inside short
                // range.
                var temp = (int)(input[i] * short.MaxValue); //short.MaxValue为有符号整数的最大值
                _sBuffer[i] = (short)Mathf.Clamp(temp, short.MinValue, short.MaxValue);
            }
        }

        private void ToFloatArray(float[] output)
        {
            var len = output.Length;
            var maxValue = (float)short.MaxValue;
            for (var i = 0; i < len; ++i)
            {
                output[i] = _sBuffer[i] / maxValue;
            }
        }

        private NetMsgBuffer _buffer;
        private AudioClip _audio;
        private short[] _sBuffer;
        private float[] _fBuffer;
        private SpeexEncoder _encoder;
        private SpeexDecoder _decoder;
        private float _startTime;

        private const float _invalidTime = -1f;
        private const float _minInterval = 1f; //最小时间1秒
        private const int _maxRecordSec = 30; // 最长录音30秒

        public const int Channels = 1;
        public const int RecordFrequency = 8000;
        private const int _bufferMaxSize = 65536;   // 编码后最大大小
        /// <summary>
        /// 8000 × 30 = 240000 samples, enough for a full-length recording.
        /// </summary>
        private const int _sBufferMaxSize = RecordFrequency * _maxRecordSec;    // 避免在Start时申请内存
    }

}
