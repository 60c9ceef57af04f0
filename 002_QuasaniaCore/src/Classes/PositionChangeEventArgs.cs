/*
 * Event data that reports one kind of change for a list of positions, letting a single event
 * describe a batch.
 */
using System;
using System.Collections.Generic;
using Quasania.Core.Enums;
using Quasania.Core.Market;

namespace Quasania.Core.Classes
{
    public class PositionChangeEventArgs : EventArgs
    {
        private List<Position> _positions;

        private PositionChangeAction _positionChangeAction;

        public List<Position> Positions
        {
            get
            {
                return _positions;
            }
            set
            {
                _positions = value;
            }
        }

        public PositionChangeAction PositionChangeAction
        {
            get
            {
                return _positionChangeAction;
            }
            set
            {
                _positionChangeAction = value;
            }
        }

        /// <summary>
        /// Both properties stay settable after construction. A handler can replace the list or the
        /// action on this shared args object, and later handlers will see the change.
        /// </summary>
        public PositionChangeEventArgs(List<Position> positions, PositionChangeAction positionChangeAction)
        {
            Positions = positions;
            PositionChangeAction = positionChangeAction;
        }
    }
}
