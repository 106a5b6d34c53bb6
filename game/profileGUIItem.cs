/*
 * Passes the select and delete clicks of one profile slot to the ProfileController on its parent,
 * along with this slot's Profiles value.
 */
using UnityEngine;
using Profiles = BrakeToWinModel.Common.Profiles;

public class profileGUIItem : MonoBehaviour {

		ProfileController profileController;

		public Profiles profile;

		void OnEnable(){
			profileController = transform.parent.GetComponent<ProfileController>();
		}

		public void SelectProfile(){
			profileController.onProfileClicked(profile);
		}

		public void DeleteProfile(){
			profileController.deleteProfile(profile);
		}
}
