/*
 * Hands out layer-name numbers, sequential unsigned IDs and GUID strings, keeping used layer
 * numbers and the ID counter in static fields shared by every instance. Each new layer number is
 * one more than the last number in the used list, and ClearCache forgets all used numbers.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using System.Linq;

namespace Common.Core.Services
{
    public class NumberGeneratorService : INumberGeneratorService
    {
        private const int LayerNameStartNumber = 0;
        private static uint _nextID;
        private static LinkedList<int> _usedLayerNameNumbers;

        //--------------------------------------------------------------
        #region ctors
        //--------------------------------------------------------------

        public NumberGeneratorService()
        {
            Init();
        }
        private void Init()
        {
            // The list is created only once, so later instances keep numbers already handed out.
            if (_usedLayerNameNumbers == null)
            {
                _usedLayerNameNumbers = new LinkedList<int>();
            }
        }
        #endregion

        #region Interface implementation

        public int GetNextLayerNameNumber()
        {
            var number = LayerNameStartNumber;
            if(_usedLayerNameNumbers.Any())
            {
                // With 0,1,2 used, removing 2 makes the next number 2, but removing 1 leaves 0,2
                // and gives 3, so gaps are not refilled.
                number = _usedLayerNameNumbers.Last.Value;
                number++;
            }
            _usedLayerNameNumbers.AddLast(number);
            return number;
        }

        public void  RemoveLayerNameNumberFromUse(int number)
        {
            if (_usedLayerNameNumbers.Contains(number))
            {
                _usedLayerNameNumbers.Remove(number);
            }
        }

        public uint GetNextID()
        {
            // The first call returns 0.
            var id = _nextID;
            _nextID++;
            return id;
        }

        public string GetNextGUID()
        {
            var stringGuid = System.Guid.NewGuid().ToString();
            return stringGuid;
        }
        #endregion

        public void ClearCache()
        {
            // Only layer numbers are reset; the ID counter keeps counting.
            _usedLayerNameNumbers = new LinkedList<int>();
        }

    }
}
