/*
 * Gathers store components when AMCore builds it. Five fields come from Unity's FindObjectOfType,
 * which skips inactive objects and yields null when none is found; only templateHelper goes
 * through GameObjectHelper.FindHiddenObjectOfType.
 */
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore
{
	public class StoreGroup
    {
		public AirplaneSaleManager airplaneSaleManager;
		public HardCurrencySaleManager hardCurrencySaleManager;
		public StoreManager manager;
		public AEStoreLibrary library;
		public RenderToTextureViewer renderToTextureViewer;
		public StoreTemplateHelper templateHelper;

        public StoreGroup()
        {
			airplaneSaleManager = (AirplaneSaleManager)GameObject.FindObjectOfType(typeof(AirplaneSaleManager));
			hardCurrencySaleManager = (HardCurrencySaleManager)GameObject.FindObjectOfType(typeof(HardCurrencySaleManager));
			library = (AEStoreLibrary) GameObject.FindObjectOfType(typeof(AEStoreLibrary));
			manager = (StoreManager)GameObject.FindObjectOfType(typeof(StoreManager));
			renderToTextureViewer = (RenderToTextureViewer)GameObject.FindObjectOfType(typeof(RenderToTextureViewer));
			templateHelper = GameObjectHelper.FindHiddenObjectOfType<StoreTemplateHelper>();
        }
    }
}
