/*
 * Prism event types for history steps: the full step list, the current step's id, and two
 * payloadless signals around step changes.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events
{
	namespace HistoryEvents
	{
		public class StepsChanged : PubSubEvent< IEnumerable<IHistoryStepInfo>>
		{
		}

		public class CurrentStepChanging : PubSubEvent
		{
		}

		public class CurrentStepChanged : PubSubEvent<uint>
		{
		}

		public class UserChangedStep : PubSubEvent
		{
		}
	}
}
