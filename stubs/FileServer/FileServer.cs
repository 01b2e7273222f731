// Stand-in for the app's servers (TLE mirror, gallery and its CDN, notifications database): files from a folder over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Answers GET /host/path with the file root/host/path (a folder with its file "index"), 404 otherwise,
/// on a port the OS picks. Files/ beside this file holds documents in the shapes the clients parse.
/// </summary>
public class FileServer : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly string root;

	public FileServer(string root)
	{
		this.root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public string Url
	{
		get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
	}

	void Serve()
	{
		try
		{
			while (true)
				using (TcpClient client = listener.AcceptTcpClient())
					Answer(client.GetStream());
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		catch (InvalidOperationException)
		{
		}
	}

	void Answer(NetworkStream stream)
	{
		StreamReader reader = new StreamReader(stream, Encoding.ASCII);
		string[] request = (reader.ReadLine() ?? "").Split(' ');
		while (!string.IsNullOrEmpty(reader.ReadLine()))
		{
		}
		string file = request.Length > 1 ? Local(request[1]) : null;
		byte[] body = file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
		stream.Write(Encoding.ASCII.GetBytes((body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
			+ "\r\nContent-Length: " + (body != null ? body.Length : 0) + "\r\nConnection: close\r\n\r\n"));
		if (body != null)
			stream.Write(body);
	}

	string Local(string target)
	{
		string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(target.Split('?')[0].TrimStart('/'))));
		if (Directory.Exists(path))
			path = Path.Combine(path, "index");
		return path.StartsWith(root, StringComparison.Ordinal) ? path : null;
	}

	public void Dispose()
	{
		listener.Stop();
	}
}
