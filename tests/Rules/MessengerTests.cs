// The messenger (Game.Messenger, an EventAggregator): delivery by the message's exact type, and
// subscribers coming and going while a message is delivered.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    public class MessengerTests
    {
        class DownOnly : IHandle<PositionDownMessage>
        {
            public int Downs;
            public void Handle(PositionDownMessage m) { Downs++; }
        }

        class DownAndUp : IHandle<PositionDownMessage>, IHandle<PositionUpMessage>
        {
            public int Downs, Ups;
            public void Handle(PositionDownMessage m) { Downs++; }
            public void Handle(PositionUpMessage m) { Ups++; }
        }

        /// <summary>
        /// Writes its name to a shared list so the delivery order can be checked. It then runs
        /// OnMessage, which lets a test change subscriptions in the middle of a publish.
        /// </summary>
        class Log : IHandle<PauseMessage>
        {
            public readonly List<string> Lines;
            public readonly string Name;
            public System.Action OnMessage;
            public Log(List<string> lines, string name) { Lines = lines; Name = name; }
            public void Handle(PauseMessage m) { Lines.Add(Name); OnMessage?.Invoke(); }
        }

        [Fact]
        public void DerivedMessage_ReachesOnlyHandlersOfItsOwnType()
        {
            EventAggregator messenger = new EventAggregator();
            DownOnly downOnly = new DownOnly();
            DownAndUp both = new DownAndUp();
            messenger.Subscribe(downOnly);
            messenger.Subscribe(both);
            // This second subscription of the same object is checked below: each publish still
            // counts only once.
            messenger.Subscribe(both);

            messenger.Publish(new PositionUpMessage(Vector3.zero, null));
            Assert.Equal(0, downOnly.Downs);
            // The up message reaches neither down handler; it reaches only the up handler of both.
            Assert.Equal((0, 1), (both.Downs, both.Ups));

            messenger.Publish(new PositionDownMessage(Vector3.zero, null));
            Assert.Equal(1, downOnly.Downs);
            // The down message reaches both down handlers, and each is called once even though
            // both was subscribed twice.
            Assert.Equal((1, 1), (both.Downs, both.Ups));
        }

        [Fact]
        public void ChangesDuringPublish_SkipTheRemovedAndHoldNewcomersForTheNextMessage()
        {
            EventAggregator messenger = new EventAggregator();
            List<string> lines = new List<string>();
            Log first = new Log(lines, "first"), second = new Log(lines, "second"), third = new Log(lines, "third");
            Log late = new Log(lines, "late");
            // During the first delivery, first removes itself and second, then adds late.
            first.OnMessage = () =>
            {
                messenger.Unsubscribe(first);
                messenger.Unsubscribe(second);
                messenger.Subscribe(late);
            };
            messenger.Subscribe(first);
            messenger.Subscribe(second);
            messenger.Subscribe(third);

            messenger.Publish(new PauseMessage());
            // second was removed before its turn, so it is skipped. late joined during the
            // publish, so it waits for the next message. third is unaffected.
            Assert.Equal(new[] { "first", "third" }, lines);

            lines.Clear();
            messenger.Publish(new PauseMessage());
            // On the next publish, first and second are gone, and late follows third in
            // subscription order.
            Assert.Equal(new[] { "third", "late" }, lines);
        }
    }
}
