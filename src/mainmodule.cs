using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.XR;
using Michsky.MUIP;
using TORNETEC;
using FMSFU;
/// <summary>
/// Control panel for the remote-desktop server. It shows this machine's IPv4 address and pushes UI
/// values into the FMNetworkManager and FMRemoteDesktopManager settings.
/// </summary>
public class mainmodule : MonoBehaviour
{
    [Header("MAIN")]
    public TMP_Text myipaddress;
    public FMNetworkManager fmnm;
    public FMRemoteDesktopManager fmrdm;
    public Toggle servertoggle;

    [Header("Display")]
    public CustomDropdown displayCDD;

    [Header("Port")]
    public TMP_InputField portinput;

    [Header("Quality")]
    public Slider qualityslider;
    public TMP_Text qualityslidervalue;

    [Header("Fps")]
    public Slider desktopfps;
    public TMP_Text desktopfpsvalue;

    [Header("Color Reduction")]
    public Slider colorreduction;
    public TMP_Text colorreductionvalue;

    [Header("Chroma sampling")]
    public CustomDropdown chromaCDD;

    void Start()
    {
        DisplayIPAddress();
        resetdisplay();
        changestreamqualityreset();
        changesfpsreset();
        // Chroma sampling is not reset here; only Resettodefault resets it.
        changecolorreductionreset();
    }
    private void DisplayIPAddress()
    {
        string ipAddress = GetLocalIPAddress();
        if (myipaddress != null)
        {
            myipaddress.text = ipAddress;
        }
    }

    private string GetLocalIPAddress()
    {
        var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
        // The first IPv4 address in the host entry wins, and IPv6 entries are skipped.
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }
        return "Local IP Address Not Found";
    }

    public void setserverport()
    {
        fmnm.ServerSettings.ServerListenPort = CheckAndConvertString(portinput.text);
    }

    public int CheckAndConvertString(string input)
    {
        int result;
        // Accepts only 1025 to 49150. Anything else, including empty text, resets the field and
        // returns 3333: "8080" gives 8080, while "80" and "49151" give 3333.
        if (int.TryParse(input, out result) && result > 1024 && result < 49151)
        {
            return result;
        }
        else
        {
            portinput.text = "3333";
            return 3333; // fallback default port
        }
    }

    public void resetdisplay()
    {
        displayCDD.SetDropdownIndex(0);
        // Sets the dropdown and then applies Display1 directly rather than depending on the
        // dropdown's change event.
        displayCDD.selectedItemIndex = 0;
        toggletargetdisplay(0);
    }
    public void toggletargetdisplay(int mode)
    {
        // Dropdown index 0 to 7 maps to Display1 to Display8; any other value leaves the target
        // unchanged.
        if(mode==0)
        fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display1;
        if (mode == 1)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display2;
        if (mode == 2)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display3;
        if (mode == 3)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display4;
        if (mode == 4)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display5;
        if (mode == 5)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display6;
        if (mode == 6)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display7;
        if (mode == 7)
            fmrdm.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display8;
    }

    public void changestreamqualityreset()
    {
        // Moves only the slider and the label. The capture setting changes only if the slider's
        // change event calls changestreamquality; the fps and colour resets work the same way.
        qualityslider.value = 100;
        qualityslidervalue.text = "100";
    }
    public void changestreamquality()
    {
        fmrdm.DesktopCaptureSettings.Quality=(int)qualityslider.value;
        qualityslidervalue.text = qualityslider.value.ToString("f0");
    }

    public void changesfpsreset()
    {
        desktopfps.value = 60;
        desktopfpsvalue.text = "60";
    }
    public void changesfps()
    {
        fmrdm.DesktopCaptureSettings.StreamFPS = (int)desktopfps.value;
        desktopfpsvalue.text = desktopfps.value.ToString("f0");
    }

    public void changecolorreductionreset()
    {
        colorreduction.value = 0;
        colorreductionvalue.text = "0";
    }
    public void changecolorreduction()
    {
        fmrdm.DesktopCaptureSettings.ColorReductionLevel = (int)colorreduction.value;
        colorreductionvalue.text = colorreduction.value.ToString("f0");
    }

    public void resetchromasampling()
    {
        chromaCDD.SetDropdownIndex(0);
        chromaCDD.selectedItemIndex = 0;
        togglechromasampling(0);
    }
    public void togglechromasampling(int mode)
    {
        // Index order must match the dropdown items: 0 is 4:2:0, 1 is 4:4:4, 2 is 4:2:2 and 3 is
        // 4:4:0.
        if (mode == 0)
            fmrdm.DesktopCaptureSettings.ChromaSubsampling = FMChromaSubsamplingOption.Chroma420;
        if (mode == 1)
            fmrdm.DesktopCaptureSettings.ChromaSubsampling = FMChromaSubsamplingOption.Chroma444;
        if (mode == 2)
            fmrdm.DesktopCaptureSettings.ChromaSubsampling = FMChromaSubsamplingOption.Chroma422;
        if (mode == 3)
            fmrdm.DesktopCaptureSettings.ChromaSubsampling = FMChromaSubsamplingOption.Chroma440;
    }

    public void startstopserver()
    {
        // Anything other than a running server, including a manager initialised as a client, takes
        // the start branch.
        if (fmnm.Initialised && fmnm.NetworkType == FMNetworkType.Server)
        {
            fmnm.Action_Close();
            Debug.Log("Server stopped.");
            // Keeps the toggle in step with the server state.
            servertoggle.isOn=false;
        }
        else
        {
            fmnm.Action_InitAsServer();
            Debug.Log("Server started.");
            servertoggle.isOn = true;
        }
    }

    public void Resettodefault()
    {
        resetdisplay();
        changestreamqualityreset();
        changesfpsreset();
        changecolorreductionreset();
        resetchromasampling();
    }
}
