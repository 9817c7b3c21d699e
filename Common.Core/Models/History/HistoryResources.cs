/*
 * Stores history resources by layout id and masks by Guid. In both stores the first value added
 * for a key is kept, and lookups return null when a key is absent.
 */
using System;
using System.Collections.Generic;

namespace Common.Core.Models.History
{
  public class HistoryResources
  {
    private Dictionary<uint, object> _data;
    private Dictionary<Guid, List<byte>> _mask;

    public HistoryResources()
    {
      _data = new Dictionary<uint, object>();
      _mask = new Dictionary<Guid, List<byte>>();
    }

    /// <summary>
    /// A second add with the same id is ignored and does not replace the stored resource.
    /// </summary>
    public void AddToResources(uint idLayout, object resource)
    {
      if (!_data.ContainsKey(idLayout))
        _data.Add(idLayout, resource);
    }

    /// <summary>
    /// An empty Guid or a null mask is never stored, so GetMask returns null for either.
    /// </summary>
    public void AddMask(Guid guid, List<byte> mask)
    {
      if (guid == Guid.Empty)
        return;
      if (mask == null)
        return;
      if (!_mask.ContainsKey(guid))
        _mask.Add(guid, mask);
    }

    public object GetResources(uint idLayout)
    {
      object result = null;
      if (_data.TryGetValue(idLayout, out result))
        return result;
      return null;
    }

    public List<byte> GetMask(Guid guid)
    {
      List<byte> result = null;
      if (_mask.TryGetValue(guid, out result))
        return result;
      return null;
    }
  }
}
