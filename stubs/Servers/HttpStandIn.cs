// What the HTTP stand-ins in this folder (WebServer, PlacesServer) share: a listener on 127.0.0.1
// at their port, a thread handing each request to Serve, and the answer.
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs.Servers
{
	public abstract class HttpStandIn
	{
		public int Port;
		private HttpListener Listener;

		protected HttpStandIn(int Port)
		{
			this.Port = Port;
		}

		public void Start()
		{
			Listener = new HttpListener();
			Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			Listener.Start();
			new Thread(Run) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			Listener.Close();
		}

		private void Run()
		{
			while (Listener.IsListening)
			{
				HttpListenerContext Context;
				try { Context = Listener.GetContext(); }
				catch { return; }
				Serve(Context);
			}
		}

		protected abstract void Serve(HttpListenerContext Context);

		protected static void Answer(HttpListenerContext Context, int Status, string ContentType, string Text)
		{
			try
			{
				byte[] Body = Encoding.UTF8.GetBytes(Text);
				Context.Response.StatusCode = Status;
				Context.Response.ContentType = ContentType;
				Context.Response.ContentLength64 = Body.Length;
				Context.Response.OutputStream.Write(Body, 0, Body.Length);
				Context.Response.Close();
			}
			catch { }
		}
	}
}
