/*
 * Fetches a short text body from a web server on a background thread and folds it into the
 * purchase button's text. Start launches GetResponse, which begins the asynchronous request,
 * registers a two-minute timeout that aborts it, then blocks on allDone. RespCallback takes the
 * response and starts reading, and ReadCallBack keeps reading 1024-byte chunks until the stream
 * ends, then sets allDone.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace WorldClockPC
{

	/// <summary>
	/// Handles all communication with the world clock web server.
	/// </summary>
	internal class HttpWebRequest_BeginGetResponse
	{        
		private const int BUFFER_SIZE = 1024;
		private const int DefaultTimeout = 2 * 60 * 1000; // 2 minutes timeout
		/// <summary>
		/// Set by ReadCallBack when reading ends and by RespCallback on a WebException; GetResponse
		/// waits on it.
		/// </summary>
		public static ManualResetEvent allDone = new ManualResetEvent(false);
		public static bool Responded = false;

		static string buttonText = "Purchase World Clock 360";

		/// <summary>
		/// Only a timeout aborts the request, which makes the pending EndGetResponse or read fail.
		/// </summary>
		static void TimeoutCallback(object state, bool timedOut)
		{
		    if (timedOut)
		    {
		        HttpWebRequest request = state as HttpWebRequest;
		        if (request != null)
		        {
		            request.Abort();
		        }
		    }
		}

		public static string ButtonText()
		{
			return buttonText;
		}

		public static void Start()
		{
			var thread = new Thread(GetResponse);
			thread.IsBackground = true;
			thread.Start();
		}

		static void GetResponse()
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://www.vendor.example/price.txt");
			
				RequestState rs = new RequestState();            
				rs.request = req;
        
				IAsyncResult r = (IAsyncResult)req.BeginGetResponse(new AsyncCallback(RespCallback), rs);
        
				// With executeOnlyOnce true, TimeoutCallback runs once: when the request
				// completes, with timedOut false, or after two minutes.
				ThreadPool.RegisterWaitForSingleObject(r.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), req, DefaultTimeout, true);

				allDone.WaitOne();          
				rs.response.Close();            

				Responded = true;
			}
			catch(WebException)
			{
			}
			catch(Exception)
			{
			}
		}

		static void RespCallback(IAsyncResult asynchronousResult)
		{            
			try
			{                
				RequestState rs = (RequestState)asynchronousResult.AsyncState;                
				HttpWebRequest myRequest = rs.request;
        
				rs.response = (HttpWebResponse)myRequest.EndGetResponse(asynchronousResult);
        
				Stream resStream = rs.response.GetResponseStream();
				rs.streamResponse = resStream;                
				resStream.BeginRead(rs.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), rs);
			}
			catch(WebException){allDone.Set();} 		
		}

		// Callback used by BeginRead to process data.
		static void ReadCallBack(IAsyncResult asyncResult)
		{
			try
			{
				RequestState rs = (RequestState)asyncResult.AsyncState;
				Stream responseStream = rs.streamResponse;
				int read = responseStream.EndRead(asyncResult);
				// Each non-empty chunk is appended and another read scheduled; returning here
				// keeps allDone unset until a zero-byte read marks the end.
				if (read > 0)
				{
					rs.requestData.Append(ASCIIEncoding.ASCII.GetString(rs.BufferRead, 0, read));
					responseStream.BeginRead(rs.BufferRead, 0, BUFFER_SIZE, new
					AsyncCallback(ReadCallBack), rs);
					return;
				}
				else
				{
					// A body of one character or less leaves the default button text.
					if (rs.requestData.Length > 1)
					{
						string responseString = rs.requestData.ToString();
						buttonText = "Purchase World Clock 360 for only " + responseString;
					}

					responseStream.Close();
				}
			}
			catch (WebException e)
			{
				Console.WriteLine("\nReadCallBack Exception raised!");
				Console.WriteLine("\nMessage:{0}", e.Message);
				Console.WriteLine("\nStatus:{0}", e.Status);
			}
			// A connection dropped during the body fails the read with an I/O error instead.
			catch (IOException)
			{
			}
			allDone.Set();
		}
	}
}
