/*
 * Downloads one file from an address into a local file through a chain of asynchronous callbacks.
 * Run starts the request; the response callback sizes a read buffer and starts the first read.
 * Each read callback adds bytes to the buffer, writes it to disk when full, reports progress to
 * CheckUpdate and starts the next read. When the stream ends, the remaining bytes are written and
 * the file's version is recorded; any exception closes everything and is logged instead.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;
using Config;
using Config.Script;
using Logics;
using UnityEngine.Networking;

namespace UI.Login.Download
{
	/// <summary>
	/// 文件下载器
	/// </summary>
	public class FileDownloader
	{
		private const int _defaultDownloadBufferLength = 65536;
		
		private readonly WebRequest _webRequest;
		private readonly FileStream _outStream;
		private readonly CheckUpdate _checkUpdate;
		private readonly CheckUpdate.UpdateItem _updateItem;
		
		private WebResponse _webResponse;
		private Stream _inputStream;
		private long _contentLength;
		private int _downloadBufferLen;
		private byte[] _downloadBuff;
		private int _downloadBuffOffset;

		public FileDownloader(string address, string saveFile,CheckUpdate.UpdateItem updateItem, CheckUpdate checkUpdate)
		{
			_updateItem = updateItem;
			_checkUpdate = checkUpdate;
			// FileMode.Create truncates any existing file as soon as the downloader is built,
			// before the request is even sent.
			_outStream = new FileStream(saveFile,FileMode.Create,FileAccess.Write);
			_webRequest = WebRequest.Create(address);         
			// DownloadTimeout is in seconds, while WebRequest.Timeout takes milliseconds.
			_webRequest.Timeout = checkUpdate.DownloadTimeout * 1000;
		}

		public void Run()
		{
			var result = _webRequest.BeginGetResponse(OnGetResponseAsyncCallBack, this);
			// Timeout holds only for the synchronous calls, so the pending request is aborted here.
			ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, (state, timedOut) => { if (timedOut) _webRequest.Abort(); }, null, _webRequest.Timeout, true);
		}

		private static void OnGetResponseAsyncCallBack(IAsyncResult result)
		{
			((FileDownloader)result.AsyncState).OnGetResponseCallBack(result);
		}

		private void OnGetResponseCallBack(IAsyncResult result)
		{
			try
			{
				_webResponse = _webRequest.EndGetResponse(result);
				_contentLength = _webResponse.ContentLength;
				// A ContentLength of -1 means the length is unknown, so the 64 KiB cap is used. A
				// 10,000-byte response gets a 10,000-byte buffer instead.
				if (_contentLength == -1 || _contentLength > _defaultDownloadBufferLength)
				{
					_downloadBufferLen = _defaultDownloadBufferLength;
				}
				else
				{
					_downloadBufferLen = (int)_contentLength;
				}
				_downloadBuff = new byte[_downloadBufferLen];
				_inputStream = _webResponse.GetResponseStream();
				_downloadBuffOffset = 0 ;
				_inputStream.BeginRead(_downloadBuff, 0, _downloadBufferLen, OnReadAsyncCallBack, this);
			}
			catch (Exception e)
			{
				Close();
				Logic.Instance.Logger.LogException(e);
			}
		}
		private static void OnReadAsyncCallBack(IAsyncResult result)
		{
			((FileDownloader)result.AsyncState).OnReadCallBack(result);
		}

		private void OnReadCallBack(IAsyncResult result)
		{
			try
			{
				int readLen = _inputStream.EndRead(result);
			
				// This also runs on the final zero-length read, which adds nothing to the total.
				_checkUpdate.ModifyDownloadedSize(_updateItem.Index, readLen);
			
				// A zero-length read marks the end of the stream. Any partly filled buffer must be
				// written first, or those trailing bytes would be lost.
				if (readLen == 0)
				{
					if (_downloadBuffOffset != 0)
					{
						_outStream.Write(_downloadBuff, 0, _downloadBuffOffset);
					}
					Close();
					_checkUpdate.UpdateFileLastUpdateVersion(_updateItem.FileName);
					return;
				}

				_downloadBuffOffset += readLen;
				// The buffer is written only when it is exactly full. Each read asks only for the
				// space left, so the offset never passes the length. For example, with a
				// 65,536-byte buffer, reads of 40,000 and then 25,536 bytes fill it.
				if (_downloadBuffOffset == _downloadBufferLen)
				{
					_outStream.Write(_downloadBuff, 0, _downloadBufferLen);
					_downloadBuffOffset = 0;
				}
				_inputStream.BeginRead(_downloadBuff, _downloadBuffOffset, (_downloadBufferLen - _downloadBuffOffset), OnReadAsyncCallBack, this);
			}
			catch (Exception e)
			{
				Close();
				Logic.Instance.Logger.LogException(e);
			}
		}

		/// <summary>
		/// The response and input stream may still be null if the request failed, hence the
		/// null-conditional closes.
		/// </summary>
		private void Close()
		{
			_inputStream?.Close();
			_outStream.Close();
			_webResponse?.Close();
			_downloadBuff = null;
		}
	}
}
