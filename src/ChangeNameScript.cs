/*
 * Name-entry panel that hides itself in three cases: a name other than Guest is already stored,
 * the entry is left blank, or HTTPControllerScript raises OnReceived after a score submit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeNameScript : MonoBehaviour
{
    public InputField _inputName;

    void Awake()
    {
        if (PlayerPrefs.HasKey("NameOfMe"))
        {
            string tempName = PlayerPrefs.GetString("NameOfMe");
            if (!tempName.Equals("Guest") && !tempName.Equals("guest"))//alread got name
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        HTTPControllerScript.OnReceived += ReceiveData;
    }

    void OnDisable()
    {
        HTTPControllerScript.OnReceived -= ReceiveData;
    }

    void ReceiveData()
    {
        gameObject.SetActive(false);
    }
    public void CompleteChangeName()
    {
        string myText = _inputName.text.Trim();
        if (myText.Equals(string.Empty))
        {
            gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetString("NameOfMe", myText);
            // After saving, the panel stays open until OnReceived fires and ReceiveData hides it.
            StartCoroutine(HTTPControllerScript.SubmitScore(0));
        }
    }
}
