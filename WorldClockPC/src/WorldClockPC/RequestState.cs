using System.Net;
using System.IO;
using System.Text;

namespace WorldClockPC
{
	/// <summary>
	/// Stores a http request and its associated data, for sending off to a server.
	/// </summary>
	public class RequestState
	{                
		private const int BUFFER_SIZE = 1024;
		public StringBuilder requestData;        
		public byte[] BufferRead;
		public HttpWebRequest request; 
		public HttpWebResponse response;        
		public Stream streamResponse;
    
		/// <summary>
		/// The buffer is 1024 bytes, matching the chunk size each asynchronous read asks for.
		/// </summary>
		public RequestState()
		{        
			BufferRead = new byte[BUFFER_SIZE];            
			requestData = new StringBuilder("");           
			// request and streamResponse start null and are filled in by the callbacks as the
			// request progresses.
			request = null;            
			streamResponse = null;        
		}    
	}
}
