/*
 * Shows a rewarded video ad when the "rewardedVideo" placement is ready and does nothing
 * otherwise. A finished view calls ClickResetPassive on the MGManager of the assigned object,
 * while a skipped or failed view is only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public GameObject MGmanager;

	public void ShowRewardedAd()
	{

		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}
	}
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // The reward is skipped, but the result is still logged, when no manager object is
                // assigned.
                if (MGmanager)
                    MGmanager.GetComponent<MGManager>().ClickResetPassive();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
