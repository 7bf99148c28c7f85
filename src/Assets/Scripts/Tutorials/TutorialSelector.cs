/*
 * Each frame, while Target is set, moves this object to Target's screen-space position as seen by
 * the main camera.
 */
using UnityEngine;


namespace aldetor
{	
    public class TutorialSelector : MonoBehaviour
    {
        public Transform	Target;
		

        private Camera mainCamera;

		void OnEnable()
		{
			this.mainCamera = Camera.main;
		}

        // Update is called once per frame
        void Update()
        {
			if(Target)
			{
            	this.transform.position = mainCamera.WorldToScreenPoint(Target.position);
			}
        } //Update
    }
}
