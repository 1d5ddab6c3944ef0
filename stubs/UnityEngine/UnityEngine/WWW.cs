// Stand-in for UnityEngine.WWW (the old download class): an HTTP GET through the shared HttpClient,
// or a file read for file:// URLs. Images and asset bundles are not decoded (art stays blank).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly Task task;
		readonly string url;
		byte[] bytes;

		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(Fetch);
		}

		// No cache here: the file or URL is read each time.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					bytes = await File.ReadAllBytesAsync(url.Substring(7), cts.Token).ConfigureAwait(false);
				}
				else
				{
					bytes = await Networking.UnityWebRequest.http.GetByteArrayAsync(url, cts.Token).ConfigureAwait(false);
				}
			}
			catch (Exception)
			{
				// Missing file, refused connection or timeout: no bytes, so no asset bundle.
				bytes = null;
			}
		}

		// Blocks until the read ends (30 s at most), so a yield of it resumes on the next frame.
		public override bool keepWaiting
		{
			get
			{
				task.Wait(TimeSpan.FromSeconds(30));
				return !task.IsCompleted;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				task.Wait(TimeSpan.FromSeconds(30));
				return bytes != null ? new AssetBundle() : null;
			}
		}

		// The bytes are not decoded, so the texture keeps its blank content.
		public void LoadImageIntoTexture(Texture2D texture)
		{
			task.Wait(TimeSpan.FromSeconds(30));
		}

		public void Dispose()
		{
			if (!task.IsCompleted) cts.Cancel();
		}
	}
}
