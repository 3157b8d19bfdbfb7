/*
 * Contract for a manager polled through Update, switched by Enable, that raises ActionFinished.
 */
using System;
using UnityEngine;


namespace Pelvazo.Game.Logic.Controllers
{
    public interface IControllerManager
    {
        event EventHandler ActionFinished;
        bool Enable { get; set; }
        void Update();
    }
}
