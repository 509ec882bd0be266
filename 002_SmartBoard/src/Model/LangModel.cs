/*
 * Looks up localized strings by key and returns an empty string for missing or whitespace-only
 * entries. Refresh notifies StringData so that bindings read the indexer again.
 */
using Microsoft.Win32;
using System.Text;

namespace SmartBoard.Model
  {
  public class LangModel : ModelBase
    {
    private StringDataList _stringData = new StringDataList();
    public StringDataList StringData { get { return _stringData; } }

    public void Refresh()
      {
      OnPropertyChanged("StringData");
      }
    }

  public class StringDataList
    {
    public string this[string key]
      {
      get
        {
        string result = SmartBoard.Language.LangRes.ResourceManager.GetString(key);

        if (string.IsNullOrWhiteSpace(result))
          return string.Empty;
        else
          return result;
        }
      }
    }
  }
