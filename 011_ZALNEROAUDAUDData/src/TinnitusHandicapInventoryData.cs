/*
 * Records one selection per inventory line, together with the language the inventory is in. A new
 * instance starts with the language Unassigned and no selections. AddData stores or replaces a
 * line's selection, RemoveData deletes it when present, and GetDictionary returns the stored
 * dictionary itself.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.AUD.AUDData
{
  public class TinnitusHandicapInventoryData
  {
    private TinnitusHandicapInventoryLanguage currentLanguage;
    private Dictionary<TinnitusHandicapInventoryLine, TinnitusHandicapInventorySelection> selections;
    public Dictionary<TinnitusHandicapInventoryLine, TinnitusHandicapInventorySelection> GetDictionary
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return selections;
      }
    }

    public TinnitusHandicapInventoryLanguage CurrentLanguage
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return currentLanguage;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        currentLanguage = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddData(TinnitusHandicapInventoryLine line, TinnitusHandicapInventorySelection selection)
    {
      // Checking first lets a repeat call for the same line overwrite its selection instead of
      // throwing.
      if (!selections.ContainsKey(line))
        selections.Add(line, selection);
      else
        selections[line] = selection;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveData(TinnitusHandicapInventoryLine line, TinnitusHandicapInventorySelection selection)
    {
      // Removing a line that holds nothing returns without a change.
      if (!selections.ContainsKey(line))
        return;
      selections.Remove(line);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TinnitusHandicapInventoryData()
    {
      this.currentLanguage = TinnitusHandicapInventoryLanguage.Unassigned;
      this.selections = new Dictionary<TinnitusHandicapInventoryLine, TinnitusHandicapInventorySelection>();
    }
  }
}
