/*
 * Abstract base holding one BatchData instance, supplied at construction and replaceable later
 * through the Data property.
 */
using Common.BatchProcessing.DataModels;

namespace Common.BatchProcessing.Models.Base
{
    public abstract class BatchBaseModel
    {
        protected BatchData _data;

        public BatchBaseModel(BatchData data)
        {
            _data = data;
        }

        /// <summary>
        /// Virtual; the base setter stores any value, null included, without checks.
        /// </summary>
        public virtual BatchData Data
        {
            get => _data; 
            set => _data = value;
        }
    }
}
