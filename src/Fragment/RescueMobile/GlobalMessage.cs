/*
 * GlobalMessageBus derives from Singleton<EventAggregator> and adds no members of its own.
 * HoseConnectedMessage is an IMessage whose input and output connection points are set only in its
 * constructor.
 */
using Fragment.Utility;

namespace Fragment.RescueMobile
{
    public class GlobalMessageBus : Singleton<EventAggregator>
    {
        
    }

    public class HoseConnectedMessage : IMessage
    {
        public HoseConnectedMessage(ExtinguishantConnectionPoint input, ExtinguishantConnectionPoint output)
        {
            Output = output;
            Input = input;
        }

        public ExtinguishantConnectionPoint Input { get; private set; }

        public ExtinguishantConnectionPoint Output { get; private set; }
    }
}
