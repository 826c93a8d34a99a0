/*
 * Holds the file manager's top-bar objects and checks in Awake that all eleven are assigned,
 * throwing MissingComponentException for the first one that is missing. Only Close is handled
 * here: OnEnable subscribes HandleCloseClick, which hides the file manager and shows the main
 * interface and list cylinder again. FileManager hooks Home, Collect and SwitchOrder itself and
 * toggles the Collected/NotCollected and Alphabet/Time indicator pairs.
 */
using UnityEngine;
using VRPlayer.GUIs;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
  public class FileManagerTopCtrl : MonoBehaviour
  {
    public GameObject Close;
    public GameObject Home;
    public GameObject Collect;
    public GameObject SwitchOrder;
    public GameObject MainInterfaces;
    public GameObject FileManagerInterfaces;
    public GameObject ListCylinder;
    public GameObject Collected;
    public GameObject NotCollected;
    public GameObject Alphabet;
    public GameObject Time;

    /// <summary>
    /// Only closeInteractive is assigned; the other three interactive fields are never set in this
    /// class.
    /// </summary>
    private VRInteractiveItem closeInteractive;
    private VRInteractiveItem homeInteractive;
    private VRInteractiveItem collectInteractive;
    private VRInteractiveItem switchOrderInteractive;

    void Awake()
    {
      if(Close == null)
        throw new MissingComponentException("Close not attached!");
      if(Home == null)
        throw new MissingComponentException("Home not attached!");
      if(Collect == null)
        throw new MissingComponentException("Collect not attached!");
      if(SwitchOrder == null)
        throw new MissingComponentException("SwitchOrder not attached!");
      if(MainInterfaces == null)
        throw new MissingComponentException("MainInterfaces not attached!");
      if(FileManagerInterfaces == null)
        throw new MissingComponentException("FileManagerInterfaces not attached!");
      if(ListCylinder == null)
        throw new MissingComponentException("ListCylinder not attached!");
      if(Collected == null)
        throw new MissingComponentException("Collected not attached!");
      if(NotCollected == null)
        throw new MissingComponentException("NotCollected not attached!");
      if(Alphabet == null)
        throw new MissingComponentException("Alphabet not attached!");
      if(Time == null)
        throw new MissingComponentException("Time not attached!");
    }

    void OnEnable()
    {
      this.closeInteractive = Close.GetComponent<VRInteractiveItem>();
      if (closeInteractive != null)
        closeInteractive.OnClick += HandleCloseClick;
    }

    void OnDisable()
    {
      // The component is fetched again so the handler is removed from the same VRInteractiveItem
      // it was added to; if Close has none, nothing is unsubscribed.
      this.closeInteractive = Close.GetComponent<VRInteractiveItem>();
      if (closeInteractive != null)
        closeInteractive.OnClick -= HandleCloseClick;
    }

    /// <summary>
    /// Leaving the file manager turns both the main interface and the list cylinder back on.
    /// </summary>
    void HandleCloseClick()
    {
      FileManagerInterfaces.SetActive(false);
      MainInterfaces.SetActive(true);
      ListCylinder.SetActive(true);
    }

    void HandleHomeClick()
    {
      
    }

    void HandleCollectClick()
    {
      
    }

    void HandleSwitchOrderClick()
    {
      
    }

    void Start()
    {

    }

    void Update()
    {

    }
  }

}
