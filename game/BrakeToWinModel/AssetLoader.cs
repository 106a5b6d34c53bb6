/*
 * Loads one named object out of an already downloaded AssetBundle asynchronously, polling the
 * request on each MessageSystem update tick. Load subscribes the tick handler and starts the
 * request. Each tick sends a progress message. When the request is done, the asset is stored, a
 * completion message carrying it is sent, AssetLoaded is raised and the handler unsubscribes.
 */
using System;
using UnityEngine;


namespace BrakeToWinModel
{
	class AssetLoader
	{
		public AssetLoader()
		{
		}

		public event EventHandler AssetLoaded;


		public bool LoadingInProgress {
			get{return ((m_bundleRequest != null) ? !m_bundleRequest.isDone : false);}
		}

		public UnityEngine.Object Asset {
			get{return m_asset;}
		}
		
		
		public void Load (string assetName, AssetBundle fromBundle)
		{
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.UpdateTick += new MessageSystem.TickHandler(messaging_UpdateTick);

			AssetName = assetName;			
				
			m_bundleRequest = fromBundle.LoadAsync(assetName, typeof(UnityEngine.Object));

		}

		private void messaging_UpdateTick (object sender, EventArgs e)
		{
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
				messaging.DispatchMessage( StreamingSystem.ASSET_LOAD_PROGRESS, this, m_bundleRequest.progress);

			if (m_bundleRequest.isDone) {
				m_asset = m_bundleRequest.asset;
				messaging.DispatchMessage(StreamingSystem.ASSET_LOAD_COMPLETE, this, m_asset);
				DispatchAssetLoaded();

				messaging.UpdateTick -= new MessageSystem.TickHandler(messaging_UpdateTick);
			}

		}

		private void DispatchAssetLoaded()
		{
			// The request is cleared before AssetLoaded is raised, so LoadingInProgress already
			// reads false for any listener that checks it.
			m_bundleRequest = null;
			if(AssetLoaded != null){
				AssetLoaded(this, EventArgs.Empty); 
			}
		}

		public string AssetName;
			
		private AssetBundleRequest m_bundleRequest;
		private UnityEngine.Object m_asset;
	}

}
