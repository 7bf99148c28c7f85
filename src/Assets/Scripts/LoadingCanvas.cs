/*
 * Persistent loading overlay singleton: the first instance survives scene loads, and later
 * duplicates destroy themselves. FadeToBlack or FadeToInfo fades a plain or info panel to opaque
 * with a spinner. FadeToTansparent fades the spinner out and then the panel.
 * FadeToTansparentWithButton instead shows a continue button and waits for a click or Escape
 * before fading out. isFadeToBlack decides which calls are accepted, and infoMode selects which
 * panel Update writes. Each fade's optional callback runs once when its easing ends.
 */
using UnityEngine;
using aldetor.ui;
using UnityEngine.UI;
using aldetor;

public class LoadingCanvas : MonoBehaviour
{
    private static LoadingCanvas instance;

    public CanvasGroup InfoFadePanel;
    public CanvasGroup FadePanel;
    public Spinner spinner;
    public Button ContinueButton;
    /// <summary>
    /// Used to fade the continue button in and to reset it to invisible on each fade to black.
    /// </summary>
    private CanvasGroup buttonCanavs;
    public GameObject[] InfoPanels;

    public static LoadingCanvas Instance { get { return instance; } }
    private aldetor.util.ValueEasing alphaEasing;

    private bool isFadingOut = false;
    private System.Action fadingCallback;
    private bool isFadeToBlack = false;
    public bool IsFadeToBlack { get { return isFadeToBlack; } }

    private aldetor.util.ValueEasing buttonEasing;
    private System.Action buttonEasingCallback;

    /// <summary>
    /// True when the current fade uses InfoFadePanel rather than FadePanel.
    /// </summary>
    private bool infoMode = false;
    private float buttonFadeDuration;
    private System.Action buttonFadeCallback;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Debug.Log("Destroy duplicate GameContext!");
            Destroy(gameObject);
            // Returns so the duplicate does not reset the panels of the surviving instance.
            return;
        }
        this.FadePanel.alpha = 0;
        this.FadePanel.gameObject.SetActive(false);

        this.InfoFadePanel.alpha = 0;
        this.InfoFadePanel.gameObject.SetActive(false);

        this.spinner.Reset();
        this.spinner.gameObject.SetActive(false);

        this.buttonCanavs = ContinueButton.GetComponent<CanvasGroup>();
        this.buttonCanavs.alpha = 0;
        this.ContinueButton.gameObject.SetActive(false);
    }

    public void FadeToBlack(float _duration,System.Action _callback = null)
    {
        if (isFadeToBlack == false)
        {
            infoMode = false;
            isFadeToBlack = true;
            buttonCanavs.alpha = 0;
            this.ContinueButton.gameObject.SetActive(false);
            FadePanel.gameObject.SetActive(true);
            spinner.gameObject.SetActive(true);
            // Starts from the panel's current alpha over _duration seconds.
            alphaEasing = new aldetor.util.ValueEasing(FadePanel.alpha, 1f, _duration, aldetor.util.SplineEasing.Linear);
            spinner.FadeIn();

            isFadingOut = false;
            fadingCallback = _callback;
        }
    }

    /// <summary>
    /// Picks a random panel among those shown fewer times than the most-shown one; if all counts
    /// are equal, any panel can be picked. For example, counts [2,1,1] give min 1 and max 2, so
    /// panels 1 or 2. Counts [3,3] pick either.
    /// </summary>
    private int chooseInfoPanel()
    {
        int minValue = -1;
        int maxValue = -1;

        aldetor.LocalDataManager.Instance.NormalizeHelpInfoShownCount(InfoPanels.Length);

        for (int i = 0; i < InfoPanels.Length; ++i)
        {
            int count = LocalDataManager.Instance.GetHelpInfoShownCount(i);
            if (minValue < 0 || minValue > count)
            {
                minValue = count;
            }

            if (maxValue < 0 || maxValue < count)
            {
                maxValue = count;
            }
        }

        var list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < InfoPanels.Length; ++i)
        {
            if (minValue == maxValue || LocalDataManager.Instance.GetHelpInfoShownCount(i) < maxValue)
            {
                list.Add(i);
            }           
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public void FadeToInfo(float _duration, System.Action _callback = null)
    {
        if (isFadeToBlack == false)
        {
            infoMode = true;
            int panel = chooseInfoPanel();
            // Counting the chosen panel makes it less likely to be picked next time.
            LocalDataManager.Instance.IncHelpInfoShownCount(panel);
            for(int i = 0;i < InfoPanels.Length;++i)
            {
                InfoPanels[i].SetActive(i == panel);
            }
            
            isFadeToBlack = true;
            buttonCanavs.alpha = 0;
            this.ContinueButton.gameObject.SetActive(false);
            InfoFadePanel.gameObject.SetActive(true);
            spinner.gameObject.SetActive(true);
            alphaEasing = new aldetor.util.ValueEasing(InfoFadePanel.alpha, 1f, _duration, aldetor.util.SplineEasing.Linear);
            spinner.FadeIn();

            isFadingOut = false;
            fadingCallback = _callback;
        }
    }

    public void FadeToTansparent(float _duration, System.Action _callback = null)
    {
        if(isFadeToBlack)
        {
            // Cleared at once, but the panel fade only starts after the spinner has faded out, in
            // the callback below.
            isFadeToBlack = false; 
            spinner.FadeOut(()=> 
            {
                spinner.gameObject.SetActive(false);
                // Continues from the alpha of whichever panel is in use.
                float alpha = FadePanel.alpha;
                if(infoMode)
                {
                    alpha = InfoFadePanel.alpha;
                }
                alphaEasing = new aldetor.util.ValueEasing(alpha, 0f, _duration, aldetor.util.SplineEasing.Linear);

                isFadingOut = true;
                fadingCallback = _callback;

            });
        }
    }

    public void FadeToTansparentWithButton(float _duration,System.Action _callback = null)
    {
        if(isFadeToBlack)
        {
            isFadeToBlack = true; 
            spinner.FadeOut(()=> {
                spinner.gameObject.SetActive(false);
                ContinueButton.gameObject.SetActive(true);
                this.buttonFadeDuration = _duration;
                this.buttonFadeCallback = _callback;
                ContinueButton.onClick.AddListener(onButtonClicked);
                buttonEasing = new aldetor.util.ValueEasing(0f,1f,0.5f,aldetor.util.SplineEasing.BackOut);
            });
        }
    }

    private void onButtonClicked()
    {
        this.isFadeToBlack = false;
        // Removing the listener stops repeated uses from stacking onClick handlers.
        ContinueButton.onClick.RemoveAllListeners();
        float alpha = FadePanel.alpha;
        if (infoMode)
        {
            alpha = InfoFadePanel.alpha;
        }

        alphaEasing = new aldetor.util.ValueEasing(alpha, 0f, buttonFadeDuration, aldetor.util.SplineEasing.Linear);

        isFadingOut = true;
        fadingCallback = buttonFadeCallback;
    }

    void Update()
    {
        // Escape acts as the continue button, but only while that button is shown.
        if(Input.GetKeyDown(KeyCode.Escape) && IsFadeToBlack == true && ContinueButton.gameObject.activeInHierarchy)
        {
            this.onButtonClicked();
        }

        if (alphaEasing != null)
        {
            // Uses smoothDeltaTime, so a long frame, such as one during a scene load, does not
            // make the fade jump.
            alphaEasing.Increase(Time.smoothDeltaTime);
            if(infoMode)
            {
                InfoFadePanel.alpha = alphaEasing.Current;
            }
            else
            {
                FadePanel.alpha = alphaEasing.Current;
            }
            if (alphaEasing.EndReached)
            {
                alphaEasing = null;
                if(isFadingOut)
                {
                    // A finished fade-out hides both panels, whichever one was in use.
                    FadePanel.gameObject.SetActive(false);
                    InfoFadePanel.gameObject.SetActive(false);
                }

                if (fadingCallback != null)
                {
                    // Cleared before invoking so a callback that starts a new fade keeps its own
                    // callback.
                    System.Action callback = fadingCallback;
                    fadingCallback = null;
                    callback();
                }
            }
        }

        if(buttonEasing != null)
        {
            buttonEasing.Increase(Time.smoothDeltaTime);
            buttonCanavs.alpha = buttonEasing.Current;
            // Alpha and scale share the BackOut easing, so the button grows in over 0.5 seconds.
            ContinueButton.transform.localScale = new Vector3(buttonEasing.Current,buttonEasing.Current,1f);
            if(buttonEasing.EndReached)
            {
                if(buttonEasing.Current > 0.5f)
                {
                    
                }

                buttonEasing = null;
                if(buttonEasingCallback != null)
                {
                    var callback = buttonEasingCallback;
                    buttonEasingCallback = null;
                    callback();
                }
            }
        }
    }
}
