/*
 * Downloads one asset bundle through Unity's WWW cache and reports on it by polling once per
 * MessageSystem update tick. Download or DownloadAndCache starts the request and subscribes
 * messaging_UpdateTick. Each tick then sends a progress message until the request is done. It then
 * sends a completion message, keeps the bundle, reads the bundle's table of contents if it has
 * one, raises AllAssetsDownloaded and unsubscribes.
 */
using System;
using System.Linq;
using UnityEngine;


namespace BrakeToWinModel
{
	public class AssetDownLoader
	{
		public AssetDownLoader()
		{
		}

		public event EventHandler AllAssetsDownloaded;


		public bool LoadingInProgress {
			// False before any download has started and again once the current request is done.
			get{return ((m_www != null) ? !m_www.isDone : false);}
		}

		public AssetBundle Bundle {
			get{return m_bundle;}
		}

		public string[] TableOfContents {
			get{return m_toc;}
		}


		public void Download (string BundleURL, int Version)
		{
			this.BundleURL = BundleURL;
			this.Version = Version;

			// LoadFromCacheOrDownload reuses a cached copy stored for this URL and version instead
			// of fetching it again.
			m_www = WWW.LoadFromCacheOrDownload (BundleURL, Version);
	
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.UpdateTick += new MessageSystem.TickHandler(messaging_UpdateTick);

		}

		public void DownloadAndCache (string BundleURL, int Version)
		{
			this.BundleURL = BundleURL;
			this.Version = Version;

			// Blocks the calling thread until Caching.ready turns true, before the cache is
			// touched.
			while (!Caching.ready) {
			}

			// With the cache cleared first, the load below fetches the bundle afresh rather than
			// reusing a stored copy.
			Caching.CleanCache();
			
			m_www = WWW.LoadFromCacheOrDownload (BundleURL, Version);

			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.UpdateTick += new MessageSystem.TickHandler(messaging_UpdateTick);
		}


		private void messaging_UpdateTick (object sender, EventArgs e)
		{
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;

			// An error unsubscribes the tick handler and then throws from inside it, once.
			if (m_www.error != null) {
				messaging.UpdateTick -= new MessageSystem.TickHandler(messaging_UpdateTick);
				throw(new Exception("WWW download had an error:" + m_www.error));
			}
			
			if (m_www.isDone == false) {
				messaging.DispatchMessage( StreamingSystem.ASSET_DOWNLOAD_PROGRESS, this, m_www.progress);
			}

			else {

				messaging.DispatchMessage(StreamingSystem.ASSET_DOWNLOAD_COMPLETE, this, m_www.progress);
				// The bundle is read only after isDone, when the request holds its result.
				m_bundle = m_www.assetBundle;

				//check for toc...
				if(m_bundle.Contains(StreamingSystem.TOC_FILENAME_DEFAULT)){
					BundleTOC tableOfContents = m_bundle.Load(StreamingSystem.TOC_FILENAME_DEFAULT, typeof(BundleTOC)) as BundleTOC;
					m_toc = tableOfContents.TOC;
				}
				else{
					Debug.LogWarning("no table of contents found...");
				}

				//call the dispatcher (at the bottom...)
				DispatchAssetsDownloaded();
				
				MessageSystem senderContext = sender as MessageSystem;
				// Unsubscribes through the sender, the MessageSystem that raised this tick, so
				// polling stops after the single completion.
				senderContext.UpdateTick -= new MessageSystem.TickHandler(messaging_UpdateTick);
			}
		}

		private void DispatchAssetsDownloaded()
		{
			if(AllAssetsDownloaded != null){
				AllAssetsDownloaded(this, EventArgs.Empty); 
			}
		}

		public string BundleURL;
		public string AssetName;
		public int Version;
		
		private WWW m_www;
		private AssetBundle m_bundle;
		private string[] m_toc;
	}

}
