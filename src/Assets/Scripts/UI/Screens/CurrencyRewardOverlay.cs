/*
 * Shows a full-screen currency reward when Init receives a Config, and restores the previous view
 * when it is closed. The screen fades to black, the screen controller is hidden, every camera
 * found is disabled, and the reward prefab is created. Closing it destroys the prefab, pops the
 * overlay, re-enables those same cameras, shows the controller again and fades back in. The fade
 * and animation hooks do nothing else.
 */
using UnityEngine;
using System;

namespace aldetor.ui {
    public class CurrencyRewardOverlay : IScreen
    {

        public class Config
        {
            public int amout;
        }

        public FullScreenCurrencyReward Prefab;
        

        public override void Init(object _data)
        {
            var data = _data as Config;
            // Any other data type, including null, leaves the overlay doing nothing.
            if (data != null)
            {
                ScreenController.Instance.FadeScreenToBlack(() => {
                    ScreenController.Instance.HideScreenController();

                    // The array is kept so the close handler re-enables exactly these cameras, not
                    // ones the prefab adds.
                    var oldCams = FindObjectsOfType<Camera>();
                    foreach (var oldCam in oldCams)
                        oldCam.enabled = false;
                    
                    var obj = (GameObject)Instantiate(Prefab.gameObject, Vector3.zero, Quaternion.identity);
                    var item = obj.GetComponent<FullScreenCurrencyReward>();
                    // The first argument is the wallet minus the reward, e.g. wallet 500 and amout
                    // 100 give 400 and 100.
                    item.SetCurrency(WalletManager.Instance.Currency - data.amout, data.amout);
                    item.CloseButtonClicked += () => {

                        // The prefab is destroyed before the cameras come back, so its own objects
                        // are gone when the old view renders.
                        Destroy(obj);
                        ScreenController.Instance.PopOverlay();
                        foreach (var oldCam in oldCams)
                            oldCam.enabled = true;
                        ScreenController.Instance.ShowScreenController(); 
                        ScreenController.Instance.FadeScreenToTransparent();

                    };


                }
               );        
            }

        }

        void onCloseButton()
        {
            ScreenController.Instance.PopOverlay();
        }
        public override void Show()
        {
           
        }

        public override void FadeIn(Action _callback)
        {
          
            _callback();
        }

        public override void FadeOut(Action _callback)
        {
           
            _callback();
        }

        public override SerializableData Serialize()
        {
            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {
            
        }
    }

}
