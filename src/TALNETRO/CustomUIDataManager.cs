/*
 * Maps UI element ids to colours through two JSON resources, loaded once at startup and only when
 * the mini-game properties enable colour customisation. Awake fills a colour table keyed by colour
 * id and, only if that table ends up non-empty, a second table mapping element ids to colour ids.
 * Start destroys the object when customisation is off. GetColourForElementID chains the two
 * lookups and falls back to white whenever an id is empty or missing at either step.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace TALNETRO
{
  public struct ColourData
  {
    public string id;
    public int[] colour;

    public Color32 Colour
    {
      get
      {
        // Channels are 0-255 integers scaled to 0-1, so [255, 128, 0, 255] becomes (1, 0.502, 0,
        // 1); any array length other than four gives white.
        if (colour.Length == 4)
        {
          return new Color(colour[0] / 255.0f, colour[1] / 255.0f, colour[2] / 255.0f, colour[3] / 255.0f);
        }
        else
        {
          return Color.white;
        }
      }
    }
  }

  public class CustomUIDataManager : MonoBehaviour
  {
    public static CustomUIDataManager Instance
    {
      get
      {
        if (instance == null)
        {
          instance = FindObjectOfType(typeof(CustomUIDataManager)) as CustomUIDataManager;
          if (instance == null)
          {
            instance = new GameObject("CustomUIColourManager").AddComponent<CustomUIDataManager>();
          }
        }

        return instance;
      }
    }

    SortedDictionary<string, ColourData> colourDatabase;
    SortedDictionary<string, UIData> customUIDatabase;

    static CustomUIDataManager instance = null;

    bool _loaded = false;

    // Use this for initialization
    void Awake()
    {
      if (MiniGameProperties.Instance.ColourCustomUI())
      {
        TextAsset bindData = Resources.Load<TextAsset>("ColourData");
        if (bindData != null)
        {
          ColourData[] colourdata = JsonConvert.DeserializeObject<ColourData[]>(bindData.text);

          // Entries are added one by one so that empty and repeated ids are filtered out; for a
          // repeated id the first entry in the file is kept.
          colourDatabase = new SortedDictionary<string, ColourData>();
          foreach (var colour in colourdata)
          {
            AppendColoursToDict(colour);
          }
        }
        else
          Debug.LogFormat("CustomUIDataManager::Awake - No JSON to customize UI was found.");

        // The element table is built only when at least one colour loaded, so element lookups
        // return white otherwise.
        if (colourDatabase != null && colourDatabase.Count > 0)
        {
          TextAsset bindCustomUIData = Resources.Load<TextAsset>("CustomUIData");
          if (bindCustomUIData != null)
          {
            UIData[] uidata = JsonConvert.DeserializeObject<UIData[]>(bindCustomUIData.text);

            customUIDatabase = new SortedDictionary<string, UIData>();
            foreach (var pair in uidata)
            {
              AppendToDictionary(pair);
            }
          }
          else
            Debug.LogFormat("CustomUIDataManager::Awake - No JSON to customize UI was found.");
        }
        
        // Persistence across scenes is requested only in the enabled branch; when customisation is
        // off, Start destroys this object instead.
        DontDestroyOnLoad(gameObject);                                
      }
    }

    // Use this for initialization
    void Start()
    {
      if (!MiniGameProperties.Instance.ColourCustomUI())
      {
        Destroy(gameObject);
      }
    }

    public void AppendColoursToDict(ColourData colourdata)
    {
      if (!string.IsNullOrEmpty(colourdata.id) && !colourDatabase.ContainsKey(colourdata.id))
      {
        colourDatabase.Add(colourdata.id, colourdata);
      }
    }

    public void AppendToDictionary(UIData uidata)
    {
      if (!string.IsNullOrEmpty(uidata.id) && !customUIDatabase.ContainsKey(uidata.id))
      {
        customUIDatabase.Add(uidata.id, uidata);
      }
    }

    public Color GetColourForElementID(string id)
    {
      string colourid = GetColourIDForElementID(id);
      if (!string.IsNullOrEmpty(colourid))
        return GetColourFromID(colourid);
      else
        return Color.white;
    }

    string GetColourIDForElementID(string id)
    {
      if(!string.IsNullOrEmpty(id) && customUIDatabase != null && customUIDatabase.ContainsKey(id))
      {
        return customUIDatabase[id].colourID;
      }

      return null;
    }

    Color GetColourFromID(string colourID)
    {
      // colourDatabase is not null-checked here; this is reached only with a colour id found in
      // customUIDatabase, which exists only after colourDatabase was filled.
      if (!string.IsNullOrEmpty(colourID) && colourDatabase.ContainsKey(colourID))
      {
        return colourDatabase[colourID].Colour;
      }

      return Color.white;
    }
  }
}
