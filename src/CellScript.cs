using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One board cell: shows a sprite and remembers the board index it stands for.
/// </summary>
public class CellScript : MonoBehaviour
{
    int _myIndex;

    public void UpdateImg(Sprite sprite, int index)
    {
        GetComponent<Image>().sprite = sprite;
        _myIndex = index;
    }

    /// <summary>
    /// Hides the cell only when it holds the index, and tells whether it did.
    /// </summary>
    public bool DisableImg(int index)
    {
        if (index != _myIndex) return false;
        gameObject.SetActive(false);
        return true;
    }

    public void ResetImg()
    {
        gameObject.SetActive(false);
    }
}
