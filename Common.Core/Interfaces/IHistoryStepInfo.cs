/*
 * A history step's file name, step name and UInt32 id, the same type that CurrentStepChanged
 * carries.
 */
using System;

namespace Common.Core.Interfaces
{
	public interface IHistoryStepInfo
	{
		string FileName { get; }
		string StepName { get; }
		UInt32 ID { get; }
	}
}
