/*
 * Describes an attract mode that starts, stops, reports running and signals when stopped.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    public interface IAttractMode
    {
        event EventHandler AttractModeStopped;

        bool Running { get; }
        void Start();
        void Stop();
    }
}
