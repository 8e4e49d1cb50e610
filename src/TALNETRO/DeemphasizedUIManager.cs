/*
 * Keeps a set of registered deemphasized UI elements and slides them all out once they have been
 * open for five seconds. Elements join and leave the set through AddCurrentUI and RemoveCurrentUI,
 * with duplicates ignored. StartOpenTime restarts the countdown, and Update advances it each frame
 * until a slide-out marks the UI closed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALNETRO
{
  public class DeemphasizedUIManager : MonoBehaviour
  {
    public static DeemphasizedUIManager Instance
    {
      get
      { 
        if(instance == null)
        {
          instance = FindObjectOfType(typeof(DeemphasizedUIManager)) as DeemphasizedUIManager;
          if(instance == null)
          {
            instance = new GameObject("DeemphasizedUIManager").AddComponent<DeemphasizedUIManager>();
          }
        }
        return instance;
      }
    }

    
    float _openTime;
    bool _uiClosed;
    List<DeemphasizedUI> _currentDeemphasizedUIList = new List<DeemphasizedUI>();

    static DeemphasizedUIManager instance = null;

    float _openAllowedTime = 5.0f;

    void Awake()
    {
      DontDestroyOnLoad(gameObject);
    }


    public void AddCurrentUI(DeemphasizedUI uiObj)
    {
      if(!_currentDeemphasizedUIList.Contains(uiObj))
      {
        _currentDeemphasizedUIList.Add(uiObj);
      }
    }

    public void RemoveCurrentUI(DeemphasizedUI uiObj)
    {
      if(_currentDeemphasizedUIList.Contains(uiObj))
      {
        _currentDeemphasizedUIList.Remove(uiObj);
      }
    }

    public void CommandSlideIn()
    {
      SlideInCurrentUIs();
    }

    public void SlideInCurrentUIs(float transitionTime = 2.0f)
    {
      if(_currentDeemphasizedUIList.Count > 0)
      {
        for(int i = 0; i < _currentDeemphasizedUIList.Count; i++)
        {
          _currentDeemphasizedUIList[i].SlideIn(transitionTime);
        }
      }
    }

    public void SlideOutCurrentUIs(float transitionTime = 2.0f)
    {
      if(_currentDeemphasizedUIList.Count > 0)
      {
        for(int i = 0; i < _currentDeemphasizedUIList.Count; i++)
        {
          _currentDeemphasizedUIList[i].SlideOut(transitionTime);
          // The closed flag is set only inside the loop, so with an empty list it stays false and
          // Update keeps calling this every frame once the five seconds have passed.
          _uiClosed = true;
        }
      }
    }

    public void StartOpenTime()
    {
      // The timer and flag start at these same defaults, so the countdown also runs from creation
      // without this call; SlideInCurrentUIs does not restart it.
      _openTime = 0.0f;
      _uiClosed = false;
    }

    public void ShowAnyActivateButtons()
    {
      if(_currentDeemphasizedUIList.Count > 0)
      {
        for(int i = 0; i < _currentDeemphasizedUIList.Count; i++)
        {
          _currentDeemphasizedUIList[i].ShowActivateButton();
        }
      }
    }

    void Update()
    {
      if(!_uiClosed)
      {
        _openTime += Time.deltaTime;

        if(_openTime >= _openAllowedTime)
        {
          SlideOutCurrentUIs();
        }
      }
    }
  }
}
