/*
 * Drives the startup screen shown before gameplay. On the first load in a session it starts
 * FenvoRoManage; if the isAds flag is set, it calls ShowAds and stays visible, otherwise it goes
 * straight to gamePlay. While visible, LateUpdate fades _main out and then cycles a dot indicator
 * once per second of a countdown from ten. closeAds enables gamePlay and hides this object, and
 * the static isLoadFirst flag makes later loads skip the screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FirstAdsScript : MonoBehaviour
{

    /// <summary>
    /// Static so it keeps its value across scene reloads; set by closeAds.
    /// </summary>
    public static bool isLoadFirst = false;

    /// <summary>
    /// Checked every frame in LateUpdate; once it is true, the screen closes.
    /// </summary>
    public static bool isCompleteView = false;
    public Text mynumber;
    public Image _main;
    public GameObject gamePlay;
    int number, oldnumber;
    bool isReadComplete;
    float timeCount;
    /// <summary>
    /// Only alpha is reduced. As a Color, this takes 3/255 off each frame, so 85 frames bring alpha
    /// from 1 to 0, matching countColor rising from 0 to 255 in steps of 3.
    /// </summary>
    Color32 deltaColor = new Color32(0, 0, 0, 3);

    int countColor = 0;

    void Awake()
    {

        Screen.SetResolution(720, 1280, true, 60);
    }

    // Use this for initialization
    void Start()
    {
        if (isLoadFirst)
        {
            closeAds();
        }
        else
        {
            FenvoRoManage.StartService();
            if (!FenvoRoManage.isAds)
            {
                closeAds();
            }
            else
            {
                FenvoRoManage.ShowAds(true, true, false);
                number = 10;
                oldnumber = 10;
                isCompleteView = false;
                isReadComplete = false;
                FenvoRoManage.myAds = 1;
                // Makes the next LateUpdate call LoadFirstAds once.
                isReadComplete = true;
            }
        }
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            closeAds();
        }
        if (isReadComplete)
        {
            LoadFirstAds();
            isReadComplete = false;
        }
        if (isCompleteView)
        {
            closeAds();
        }

        timeCount += Time.deltaTime;
        // Whole seconds left out of ten; for example, timeCount 1.5 gives 8.
        number = (int)(10 - timeCount);
        if (countColor < 255)
        {
            _main.color -= deltaColor;
            countColor +=3;
        }
        else
        {
            if (oldnumber != number)
            {
                // 8 % 3 is 2, giving one dot; 7 gives three dots and 6 gives two.
                if (number % 3 == 0)
                {
                    mynumber.text = ". .";
                }
                else
                {
                    if (number % 3 == 1)
                    {
                        mynumber.text = ". . .";
                    }
                    else
                    {
                        mynumber.text = ".";
                    }
                }
                oldnumber = number;
                // Checked only after the fade ends, so the screen closes once timeCount passes 9,
                // or later if the fade is still running then.
                if (number <= 0)
                {
                    closeAds();
                }
            }
        }

    }

    void closeAds()
    {
        isLoadFirst = true;
        isCompleteView = true;
        gamePlay.SetActive(true);
        this.gameObject.SetActive(false);
    }

    IEnumerator getIdAds()
    {
        WWW www = new WWW("http://ads.example/manager/index.php/services/getads?comid="+Application.identifier);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            FenvoRoManage.myAds = PlayerPrefs.GetInt("ID_ADS", 1);
            isReadComplete = true;
        }
        else
        {
            try
            {
                int lastIndexOfQuote = www.text.LastIndexOf('"');
                FenvoRoManage.myAds = System.Convert.ToInt32(www.text.Substring(lastIndexOfQuote - 1, 1));
                PlayerPrefs.SetInt("ID_ADS", FenvoRoManage.myAds);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Data.ToString());
                FenvoRoManage.myAds = PlayerPrefs.GetInt("ID_ADS", 1);
            }
            finally
            {
                isReadComplete = true;
            }
        }
    }

    void LoadFirstAds()
    {
        Debug.Log("My Ads : " + FenvoRoManage.myAds);
        // On the first run recorded on the device, the screen closes without the second ShowAds
        // call.
        if (PlayerPrefs.GetInt("isFirst", 0) == 0)
        {
            PlayerPrefs.SetInt("isFirst", 1);
            closeAds();
        }
        else
        {
            FenvoRoManage.ShowAds(false, false, true);
        }
    }
}
