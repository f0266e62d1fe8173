// The plain HTTP the client asks of its other servers: the update file list and the data files
// (server_rootpath) and the account calls (masterAddress).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	public class HttpServer
	{
		readonly World world;
		readonly HttpListener listener = new HttpListener();

		public HttpServer(World world, int port)
		{
			this.world = world;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
			Task.Run(Loop);
		}

		async Task Loop()
		{
			while (true)
			{
				HttpListenerContext ctx = await listener.GetContextAsync();
				try
				{
					Answer(ctx);
				}
				catch (Exception e)
				{
					Console.WriteLine("http {0} failed: {1}", ctx.Request.Url.AbsolutePath, e.Message);
					ctx.Response.Abort();
				}
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
			string name = ctx.Request.QueryString["name"] ?? string.Empty;
			byte[] body;
			if (path == DataSet.FILE_LIST)
				body = Json(FileList());
			else if (path == "GetBindQuestion")
				body = Json(GetBindQuestion(name));
			else if (path == "ChangePassword")
				body = Json(ChangePassword(name, ctx.Request.QueryString["password"], ctx.Request.QueryString["answer"]));
			else
			{
				string file = Path.Combine(DataSet.ShippedPath, Path.GetFileName(Uri.UnescapeDataString(path)));
				body = path.Length > 0 && File.Exists(file) ? File.ReadAllBytes(file) : null;
			}
			Console.WriteLine("http {0} {1}", ctx.Request.Url.PathAndQuery, body != null ? "200" : "404");
			ctx.Response.StatusCode = body != null ? 200 : 404;
			if (body != null)
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		static byte[] Json(object o)
		{
			return Encoding.UTF8.GetBytes(fastJSON.JSON.ToJSON(o));
		}

		/// <summary>
		/// Every file of the shipped data folder with its size and CRC32, as DataSet.FileListFromServer
		/// compares them.
		/// </summary>
		static ServerFileList FileList()
		{
			List<UpdateFileInfo> files = new List<UpdateFileInfo>();
			foreach (string path in Directory.GetFiles(DataSet.ShippedPath))
			{
				byte[] bytes = File.ReadAllBytes(path);
				UpdateFileInfo f = new UpdateFileInfo();
				f.name = Path.GetFileName(path);
				f.size = bytes.Length;
				f.crc = DataSet.Crc(bytes);
				files.Add(f);
			}
			ServerFileList list = new ServerFileList();
			list.filehash = files.ToArray();
			return list;
		}

		UIPanelChangePassword.GetBindQuestionResult GetBindQuestion(string user)
		{
			UIPanelChangePassword.GetBindQuestionResult r = new UIPanelChangePassword.GetBindQuestionResult();
			lock (world)
			{
				Account a = world.FindAccount(user, false);
				if (a == null)
					r.error = "error_account_not_exist";
				else
					r.question = a.Question ?? string.Empty;
			}
			return r;
		}

		UIPanelChangePassword.ChangePasswordResult ChangePassword(string user, string password, string answer)
		{
			UIPanelChangePassword.ChangePasswordResult r = new UIPanelChangePassword.ChangePasswordResult();
			lock (world)
			{
				Account a = world.FindAccount(user, false);
				if (a == null)
					r.error = "error_account_not_exist";
				else if (string.IsNullOrEmpty(a.Question))
					r.error = "error_account_not_bound";
				else if (a.Answer != answer)
					r.error = "error_answer_wrong";
				else if (string.IsNullOrEmpty(password) || password.Length < 6)
					r.error = "error_password_short";
				else
					a.Password = password;
			}
			return r;
		}
	}
}
