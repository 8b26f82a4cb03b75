/*
 * Keeps pooled grid cells and particle effects for a ten-column board, placing each one by its
 * index from GameController's start point and step. ActiveCell and ActiveParticle first reuse an
 * inactive pooled object, and only instantiate a prefab loaded from Resources when none is free.
 * Cells are cleared through their own DisableImg and ResetImg calls. Particles go back to the pool
 * through the CollectPar coroutine, which deactivates stopped systems 1.4 seconds after a spawn.
 * Other scripts reach the manager through the static _instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CellsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several managers exist, the last one to wake is the one referenced.
    /// </summary>
    static public CellsManager _instance;
    Object _cellPrefab;
    Object _particlePrefab;
    List<CellScript> _mycells;
    List<ParticleSystem> _myPars;
    CellScript _tempScript;
    ParticleSystem _tempPar;
    /// <summary>
    /// Shared by both pool searches: it stays true when no inactive object was found, which makes
    /// the method create a new instance.
    /// </summary>
    bool isNeedNew;
    Vector3 _tempPosi;
    GameObject tempObject;
    /// <summary>
    /// Cached once and reused by every CollectPar run, so no new wait object is allocated each
    /// time.
    /// </summary>
    WaitForSeconds shortWait = new WaitForSeconds(1.4f);
    /// <summary>
    /// Keeps at most one CollectPar coroutine pending at a time.
    /// </summary>
    bool isCalledCollectPar = false;
    public AudioSource _myaudio;
    public Sprite _defaultSprite;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        _myaudio.Play();
        _mycells = new List<CellScript>();
        _myPars = new List<ParticleSystem>();
        _tempPosi = Vector3.zero;
    }

    public void StartGame(int i)
    {
        ActiveCell(_defaultSprite, i);

    }

    public void ActiveCell(Sprite sprite, int _myIndex)
    {

        isNeedNew = true;
        // The index maps row by row onto ten columns. Index 23 gives column 3, row 2, so x =
        // startX + 3 * stepUp and y = startY - 2 * stepUp, with rows going downward.
        _tempPosi.x = GameController.startX + (_myIndex % 10) * GameController.stepUp;
        _tempPosi.y = GameController.startY - (_myIndex / 10) * GameController.stepUp;
        if (_mycells == null) _mycells = new List<CellScript>();
        for (int i = 0; i < _mycells.Count; i++)
        {
            // Hidden cells are recycled here, so the list only grows when every existing cell is
            // active.
            if (!_mycells[i].gameObject.activeInHierarchy)
            {
                _mycells[i].transform.localPosition = _tempPosi;
                _mycells[i].gameObject.SetActive(true);
                _mycells[i].UpdateImg(sprite, _myIndex);
                isNeedNew = false;
                break;
            }
        }

        if (isNeedNew)
        {
            if (_cellPrefab == null) _cellPrefab = Resources.Load("Prefabs/Cell");
            tempObject = (GameObject)Instantiate(_cellPrefab);
            tempObject.transform.SetParent(this.transform);
            tempObject.transform.localPosition = _tempPosi;
            tempObject.transform.localScale = Vector3.one;
            _tempScript = tempObject.GetComponent<CellScript>();
            _tempScript.UpdateImg(sprite, _myIndex);
            _mycells.Add(_tempScript);
            tempObject.name = _mycells.Count.ToString();
        }
    }

    public void DeActiveCell(int index)
    {
        if (_mycells != null)
        {
            for (int i = 0; i < _mycells.Count; i++)
            {
                if (_mycells[i].gameObject.activeInHierarchy)
                {
                    // Stops at the first active cell whose DisableImg reports true for this index;
                    // inactive cells are skipped.
                    if (_mycells[i].DisableImg(index)) break;
                }
            }
        }
    }

    public void DeActiveAll()
    {
        if (_mycells != null)
        {
            for (int i = 0; i < _mycells.Count; i++)
            {
                if (_mycells[i].gameObject.activeInHierarchy)
                {
                    // Cells stay active; only their image state is reset through ResetImg.
                    _mycells[i].ResetImg();
                }
            }
        }
    }

    public void ActiveParticle(int index)
    {
        isNeedNew = true;
        _tempPosi.x = GameController.startX + (index % 10) * GameController.stepUp;
        _tempPosi.y = GameController.startY - (index / 10) * GameController.stepUp;


        for (int j = 0; j < _myPars.Count; j++)
        {
            if (!_myPars[j].gameObject.activeSelf)
            {
                _myPars[j].gameObject.SetActive(true);
                _myPars[j].transform.localPosition = _tempPosi;

                _myPars[j].Play();
                isNeedNew = false;
                break;
            }
        }

        if (isNeedNew)
        {
            if (_particlePrefab == null) _particlePrefab = Resources.Load("Prefabs/Particle");
            tempObject = (GameObject)Instantiate(_particlePrefab);
            tempObject.transform.SetParent(this.transform);
            tempObject.transform.localPosition = _tempPosi;
            tempObject.transform.localScale = Vector3.one;
            _tempPar = tempObject.GetComponent<ParticleSystem>();
            _myPars.Add(_tempPar);
            tempObject.name = "Particle " + _myPars.Count;
            _tempPar.Play();
        }
        if (!isCalledCollectPar)
        {
            isCalledCollectPar = true;
            StartCoroutine(CollectPar());
        }
    }

    IEnumerator CollectPar()
    {
        // Particles still playing after the wait stay active until a later ActiveParticle call
        // starts another pass.
        yield return shortWait;
        for (int i = 0; i < _myPars.Count; i++)
        {
            if (_myPars[i].isStopped)
                _myPars[i].gameObject.SetActive(false);
        }
        isCalledCollectPar = false;
    }
}
