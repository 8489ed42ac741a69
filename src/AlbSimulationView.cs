/*
 * Drives a simulation panel for a map track. A static factory instantiates the prefab, parents it
 * and fills its labels, then draws the track's elevation profile and hands the track to the
 * simulation module. Play, pause, stop and speed forward to that module and are ignored while a
 * fade runs or before camera alignment completes. Play and stop each cross-fade two button groups
 * over 0.3 s, and the module's end event runs the same stop fade. While the module plays, Update
 * moves a pointer along the chart and shows the current altitude and distance each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static MobilityModule;
using Itinerary = MobilityModule.Itinerary;
using System.Globalization;
public class AlbSimulationView : MonoBehaviour
{
    //Blocs
    public RectTransform simuBloc;
    public RectTransform simuPlay; //Play button
    public RectTransform simuPause; //Pause button
    public RectTransform simuStop; //Stop button
    public RectTransform simuSpeed; //1x 2x 4x 8x Button
    public RectTransform graphPointer; //Le curseur sur le graph d'alti

    public RectTransform simuOnPlayButtons;
    public RectTransform simuOnPauseButtons;

    //Text
    public Text simuSpeedText;
    public Text simuPlayText;
    public Text simuPauseText;
    public Text simuStopText;
    public Text simuAltiText;
    public Text simuDistText;
    //Graph
    public Chart mChart;

    /// <summary>
    /// True while a button-group fade runs; play, pause, stop, speed and back are ignored until it
    /// clears.
    /// </summary>
    private bool simuAnimating = false;
    /// <summary>
    /// The node passed at creation; Update does nothing when its map object is null or is not a
    /// Track.
    /// </summary>
    private DataNode CurrentData;

    /// <summary>
    /// Raised only when a stop fade started by the back button ends.
    /// </summary>
    public UnityAction OnBack;

    /// <summary>
    /// Loads the prefab from Resources and creates it without a parent; InitSimulation then
    /// attaches it to pParent.
    /// </summary>
    public static AlbSimulationView CreateSimulationView(DataNode pNode, Transform pParent, Style pStyle)
    {
        GameObject go = Resources.Load<GameObject>("AlbSimulationView");
        AlbSimulationView simulationView = Instantiate(go).GetComponent<AlbSimulationView>();
        simulationView.InitSimulation(pNode, pParent, pStyle);

        return simulationView;
    }

    /// <summary>
    /// Creation du menu
    /// </summary>
    private void InitSimulation(DataNode pNode, Transform parent, Style pStyle)
    {

        this.transform.SetParent(parent);
        // Zero offsets make the rect match its anchors inside the new parent.
        this.transform.GetComponent<RectTransform>().offsetMax = this.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        CurrentData = pNode;

        simuPlayText.text = LanguageManager.GetValue("Profil_Start");
        simuPauseText.text = LanguageManager.GetValue("Simulation_pause");
        simuStopText.text = LanguageManager.GetValue("Simulation_stop");
        // Runs before the buttons are wired, so the speed label already shows the module's factor.
        SetElevationProfil(pStyle);
        InitSimulationButtons();
        // Only the pause/stop group starts hidden; the play group keeps its prefab alpha until
        // the first Play.
        simuOnPlayButtons.GetComponent<CanvasGroup>().alpha = 0;
        simuOnPlayButtons.gameObject.SetActive(false);
        SetSimulationStyles(pStyle);
        simuBloc.anchoredPosition = new Vector2(0,-250);

        // Binds back to the first Button found in this hierarchy, so the prefab's child order
        // decides which button that is.
        GetComponentInChildren<Button>().onClick.AddListener(BackClicked);
    }

    private void BackClicked()
    {
        if (!BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
            return;
        // Passing true makes the stop fade invoke OnBack when it ends.
        StopClick(true);
    }

    private void InitSimulationButtons()
    {
        //On assigne
        simuPlay.GetComponent<Button>().onClick.AddListener(PlayClick);
        simuPause.GetComponent<Button>().onClick.AddListener(PauseClick);
        // The stop button always passes false, so it never triggers OnBack.
        simuStop.GetComponent<Button>().onClick.AddListener(delegate
        {
            StopClick(false);
        });
        simuSpeed.GetComponent<Button>().onClick.AddListener(SpeedClick);
    }

    private void SetElevationProfil(Style pStyle)
    {
        //Embeter on n'est pas sur que c'est un track...
        if (CurrentData.MapObject is Track)
        {
            // Only a Track gets a profile; for other objects the chart stays empty and the module
            // gets no track and no end handler.
            TrackUtils trackUtils = new TrackUtils((CurrentData.MapObject as Track).Points);
            mChart.SetProfile(pStyle, trackUtils.track);

            SimulationModuleV2 simMod;
            if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
            {
                simMod.SetTrack(CurrentData);
                simMod.simulationEnded += this.SimMod_simulationEnded;
                // Truncates the factor for display, so 2.0 shows as x2.
                simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
            }
        }
    }

    private void SimMod_simulationEnded(object sender, EventArgs e)
    {
        //Manage simulation end
        StartCoroutine(SwitchSimulationStop(false));
    }

    //Appelle le bouton Play
    private void PlayClick()
    {
        SimulationModuleV2 simMod;
        if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
        {
            if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
                return;
            // Starts only from a stopped or paused state; pressing play while playing does
            // nothing.
            if (!simMod.isPlaying || simMod.Paused)
            {
                StartCoroutine(SwitchSimulationPlay());
                simMod.Play();
                simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
            }
        }
    }

    private void SpeedClick()
    {
        SimulationModuleV2 simMod;
        if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
        {
            if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
                return;
            // Speed doubles on each click: 1, 2, 4, 8, then back to 1 (16 > 8).
            float newSpeed = simMod.speedFactor * 2;
            // Compares the int cast rather than the float so a value near 8 still counts as 8;
            // only a value above 8 wraps.
            if ((int)newSpeed > 8)//Marche pas la egalite
                newSpeed = 1;
            simMod.SetSpeedFactor(newSpeed);
            simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
        }
    }

    //Appelle le bouton Stop
    private void StopClick(bool isBack = false)
    {
        if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
            return;
        SimulationModuleV2 simMod;
        if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
        {
            // The fade starts before Stop, so simuAnimating is already set when the module stops.
            StartCoroutine(SwitchSimulationStop(isBack));
            simMod.Stop();
        }
    }

    //Appelle le bouton Pause
    private void PauseClick()
    {
        if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
            return;
        SimulationModuleV2 simMod;
        if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
        {
            // Toggles the module only; the button groups keep their current alpha.
            if (simMod.Paused)
            {
                simMod.Play();
            }
            else
            {
                simMod.Pause();
            }
        }
    }
    private void OnDestroy()
    {
        SimulationModuleV2 simMod;
        if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
            simMod.simulationEnded -= this.SimMod_simulationEnded;
    }
    private void Update()
    {
        SimulationModuleV2 simMod;
        if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
        {
            if (mChart == null)
                return;
            if (CurrentData.MapObject == null)
                return;

            if (CurrentData.MapObject is Track)
            {
                bool alignmentCompleted = BaseApplication.GetInstance().CameraMgr.alignmentCompleted;
                // The pointer shows only while the module plays with the camera aligned; otherwise
                // it is hidden and the altitude and distance labels keep their last values.
                if (simMod.isPlaying && alignmentCompleted)
                {
                    SetGraphPointer(simMod);
                }
                else
                {
                    graphPointer.gameObject.SetActive(false);
                }
            }
        }
    }
    private void SetGraphPointer(SimulationModuleV2 simMod)
    {
        // Maps the animation fraction onto the chart curve; a zero position counts as no point and
        // hides the pointer.
        Vector2 pos = mChart.GetPointPositionOnCurve(simMod.animationFrac);
        graphPointer.gameObject.SetActive(pos != Vector2.zero);
        graphPointer.anchoredPosition3D = pos;
        // Altitude is rounded to whole metres, so 412.6 shows as 413 m; distance uses the
        // invariant culture and always shows a decimal point, so 3.27 shows as 3.3 km.
        simuAltiText.text = simMod.CurrentElevation.ToString("0 m");
        simuDistText.text = simMod.CoveredDistanceInKilometers.ToString("0.0 km", CultureInfo.InvariantCulture);
    }
    private void SetSimulationStyles(Style pStyle)
    {
        // The style's main color tints every control icon and the pointer.
        Color mainColor = pStyle.GetColor(AlbFicheRandoStyle.mainColor);
        simuPlay.Find("Icon").GetComponent<Image>().color = mainColor;
        simuSpeed.Find("Icon").GetComponent<Image>().color = mainColor;
        simuPause.Find("Icon").GetComponent<Image>().color = mainColor;
        simuStop.Find("Icon").GetComponent<Image>().color = mainColor;
        graphPointer.GetComponent<Image>().color = mainColor;
    }

    private IEnumerator SwitchSimulationPlay()
    {
        simuAnimating = true;
        float time = 0.3f;
        UIAnim_Group group = new UIAnim_Group(false);
        // On play the on-play group fades to full alpha and the on-pause group fades out, both
        // over 0.3 s.
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(time,
            simuOnPlayButtons,
            1,
            false));
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(time,
            simuOnPauseButtons,
            0,
            false));
        yield return group.DoAnimation();
        // Cleared only after both fades finish.
        simuAnimating = false;
    }
    /// <summary>
    /// Fades the pause/stop group out and the play group in; OnBack runs only after the fade ends.
    /// </summary>
    private IEnumerator SwitchSimulationStop(bool isBack)
    {
        simuAnimating = true;


        float time = 0.3f;
        UIAnim_Group group = new UIAnim_Group(false);
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(time,
            simuOnPlayButtons,
            0,
            false));
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(time,
            simuOnPauseButtons,
            1,
            false));
        yield return group.DoAnimation();
        // Cleared before OnBack, so a handler already sees the panel as idle.
        simuAnimating = false;

        if (isBack)
        {
            OnBack?.Invoke();
        }
    }
}
