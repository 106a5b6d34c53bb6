/*
 * Coordinates scene streaming and holds the message names that the loaders dispatch.
 * PreLoadNextScene drives the single AssetDownLoader to fetch a bundle. The downloader's
 * completion handler then creates one AssetLoader per name in the bundle's table of contents, all
 * reading from that bundle. LoadSceneIntoMemory starts a background level load.
 */
using System;
using UnityEngine;


namespace BrakeToWinModel
{
	public class StreamingSystem : IDisposable
	{
		public StreamingSystem()
		{
			m_AssetDownLoader = new AssetDownLoader();

		}


		public static string ASSET_LOAD_PROGRESS = "AssetLoadProgress";
		public static string ASSET_LOAD_COMPLETE = "AssetLoadComplete";
		public static string ASSET_DOWNLOAD_PROGRESS = "AssetDownloadProgress";
		public static string ASSET_DOWNLOAD_COMPLETE = "AssetDownloadComplete";
		public static string LEVEL_LOAD_PROGRESS = "LevelLoadProgress";
		public static string LEVEL_LOAD_COMPLETE = "LevelloadComplete";

		public static string TOC_FILENAME_DEFAULT  = "AssetTOC";

		public static int TimerIntervalMS = 1000; 

		public void PreLoadNextScene(string path){
			if (!m_AssetDownLoader.LoadingInProgress) {
				// Removes the handler a former preload added, so each download invokes it once.
				m_AssetDownLoader.AllAssetsDownloaded -= new EventHandler (m_AssetDownLoader_AllAssetsDownloaded);
				m_AssetDownLoader.AllAssetsDownloaded += new EventHandler (m_AssetDownLoader_AllAssetsDownloaded);
				Debug.Log (path);
				// Version 0 goes with DownloadAndCache, which clears Unity's cache before loading.
				m_AssetDownLoader.DownloadAndCache(path, 0);
			}
		}

		public void LoadSceneIntoMemory (string name)
		{
			// Each call creates its own BackgroundLevelLoader, and its tick subscription keeps it
			// referenced while it loads.
			BackgroundLevelLoader levelLoader = new BackgroundLevelLoader();
			levelLoader.Load(name);
		}

		void m_AssetDownLoader_AllAssetsDownloaded (object sender, EventArgs e)
		{
			AssetDownLoader loader = sender as AssetDownLoader;

			//preload all assets in the TOC, one asset loader each
			if(loader.TableOfContents !=null){
				foreach (string assetName in loader.TableOfContents){
					AssetLoader assetLoader = new AssetLoader();
					assetLoader.AssetLoaded += new EventHandler(loader_AssetLoaded);
					// Every loader reads from the same bundle that the downloader kept.
					assetLoader.Load(assetName, loader.Bundle);
				}
			}

		}

		void loader_AssetLoaded (object sender, EventArgs e)
		{

		}


		public void Dispose ()
		{


		}

		private AssetDownLoader m_AssetDownLoader;
	}
}
