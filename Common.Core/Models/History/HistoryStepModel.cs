/*
 * Describes one history step: its layers, current layer id, step id, name, info text, crop and
 * flip/rotate settings. Steps are built either from a file name, which is passed to Load, or from
 * explicit values, which are then passed to Save.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.History
{
	internal class HistoryStepModel : IHistoryStepInfo
	{
		public string FileName { get; private set; }

		public List<ILayer> Layers { get; private set; }

		public uint CurrentLayerId { get; private set; }

		public string StepName { get; private set; }

    public string StepInfo { get; private set; }

    public uint ID { get; private set; }

    public ICropAdjustment CropAdjustment { get; private set; }

    public FlipRotateInfo FlipRotateInfo { get; private set; }

    /// <summary>
    /// Only FileName is set before Load; every other property keeps its default until Load assigns
    /// it.
    /// </summary>
    public HistoryStepModel(string fileName)
    {
      FileName = fileName;
      Load(fileName);
    }

		/// <summary>
		/// The list, crop and flip/rotate objects are stored as given, not copied, and FileName is
		/// set to an empty string before Save receives it.
		/// </summary>
		public HistoryStepModel(List<ILayer> layers, ICropAdjustment cropAdjustment, FlipRotateInfo flipRotateInfo, uint currentLayerId, uint id, string stepName, string stepInfo)
		{
			FileName = "";
			CurrentLayerId = currentLayerId;
			ID = id;
			StepName = stepName;
			Layers = layers;
      StepInfo = stepInfo;
      CropAdjustment = cropAdjustment;
      FlipRotateInfo = flipRotateInfo;
      Save(FileName);
		}

		private void Save(string fileName)
		{
		}

		private void Load(string fileName)
		{
		}
	}
}
