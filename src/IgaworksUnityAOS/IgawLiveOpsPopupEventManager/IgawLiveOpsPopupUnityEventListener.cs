/*
 * Callbacks for a popup click and for its cancel button.
 */
namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
	internal interface IgawLiveOpsPopupUnityEventListener
	{
		void onPopupClick();

		void onCancelPopupBtnClick();
	}
}
