/*
 * Holds one position per line within each paragraph as a two-level dictionary, which the
 * constructor creates empty. AddData builds the inner dictionary the first time a paragraph is
 * seen, and afterwards inserts or overwrites the line's position, so each paragraph and line pair
 * holds at most one value. RemoveData deletes a line's entry when it exists. GetDictionary returns
 * the stored dictionary itself, so callers see and can change the same data.
 */
using ZALNERO.AUD.AUDCommon.Enums;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDData
{
  public class TinnitusFunctionIndexData
  {
    private Dictionary<TinnitusFunctionIndexParagraf, Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>> data;
    public Dictionary<TinnitusFunctionIndexParagraf, Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>> GetDictionary
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return data;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddData(TinnitusFunctionIndexParagraf paragraf, TinnitusFunctionIndexLine line, TinnitusFunctionIndexPosition position)
    {
      if (!data.ContainsKey(paragraf))
      {
        Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition> dictionary = new Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>();
        dictionary.Add(line, position);
        data.Add(paragraf, dictionary);
      }
      else if (!data[paragraf].ContainsKey(line))
      {
        data[paragraf].Add(line, position);
      }
      else
      {
        // A repeated paragraph and line replaces the earlier position instead of throwing as
        // Dictionary.Add would.
        data[paragraf][line] = position;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveData(TinnitusFunctionIndexParagraf paragraf, TinnitusFunctionIndexLine line, TinnitusFunctionIndexPosition position)
    {
      if (data.ContainsKey(paragraf))
      {
        // An emptied paragraph keeps its inner dictionary, and only the line entry goes.
        if (data[paragraf].ContainsKey(line))
          data[paragraf].Remove(line);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TinnitusFunctionIndexData()
    {
      this.data = new Dictionary<TinnitusFunctionIndexParagraf, Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>>();
    }
  }
}
