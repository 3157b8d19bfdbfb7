/*
 * Keeps one AI controller per entity and runs them together as one turn. Setting Enable to true
 * marks every controller as accepting input and then calls Move on each. ActionFinished is raised
 * when a finishing controller leaves none still accepting, or at once if there are no controllers.
 * Controllers remove themselves through Remove when their entity is destroyed.
 */
using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;

namespace Pelvazo.Game.Logic.Controllers.AI
{
    public class AIManager : IControllerManager
    {
        #region Private Members

        /// <summary>
        /// Backing field for Enable; while it is false, finish reports from controllers are
        /// ignored.
        /// </summary>
        private bool enable;

        #endregion

        public AIManager()
        {
            Controllers = new Dictionary<EntityBase, AIController>();
        }

        #region IControllerManager Members

        public event EventHandler ActionFinished;
        public EntityBase CharacterEntity { get; set; }


        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;

                // Only a change to true starts a turn, and setting true again starts another one.
                if (enable)
                {
                    OnControllerEnabled();
                }
            }
        }

        public Dictionary<EntityBase, AIController> Controllers { get; private set; }

        public void Add(EntityBase entity)
        {
            // Entities with the "Witch" variation get an AIWitchController and all others a plain
            // AIController. Adding the same entity twice makes Dictionary.Add throw
            // ArgumentException.
            if (entity.Variation == "Witch" )
            {
                AIWitchController controller = new AIWitchController(this, entity); 
                controller.MoveFinished += OnControllerMoveFinished;
                Controllers.Add(entity, controller);
            }
            else
            {
                AIController controller = new AIController(this, entity);
                controller.MoveFinished += OnControllerMoveFinished;
                Controllers.Add(entity, controller);
            }
        }

        public void Remove(EntityBase entity)
        {
            Controllers.Remove(entity);
        }

        #endregion

        #region Private Methods

        private void OnControllerMoveFinished(object sender, EventArgs args)
        {
            // A finish that arrives while the manager is disabled is dropped, so ActionFinished is
            // not raised for it.
            if (!Enable)
            {
                return;
            }

            var controller = (AIController)sender;
            if (controller == null)
            {
                return;
            }

            controller.IsAcceptingInput = false;

            //모든 컨트롤러의 입력이 끝났는지 체크해서 알려주자.
            bool anyControllerAccepting = false;
            foreach (KeyValuePair<EntityBase, AIController> keyValue in Controllers)
            {
                if (keyValue.Value.IsAcceptingInput)
                {
                    anyControllerAccepting = true;
                    break;
                }
            }

            // With three controllers, only the finish that leaves none accepting raises
            // ActionFinished.
            if (anyControllerAccepting == false && ActionFinished != null)
            {
                ActionFinished(this, System.EventArgs.Empty);
            }
        }

        private void OnControllerEnabled()
        {
            if (Controllers.Count == 0)
            {
                if (ActionFinished != null)
                {
                    ActionFinished(this, System.EventArgs.Empty);
                }    

                return;
            }

            // Keys are copied because a Move can destroy an entity and remove it from Controllers
            // during the loop; TryGetValue then skips it. Moves run in the reverse of the
            // dictionary's enumeration order.
            List<EntityBase> controllerEntitys = new List<EntityBase>(Controllers.Keys);
            controllerEntitys.Reverse();
            // All are set before any Move so a synchronous finish is counted correctly against the
            // other controllers.
            foreach (EntityBase entity in controllerEntitys)
            {
                Controllers[entity].IsAcceptingInput = true;
            }
            foreach (EntityBase entity in controllerEntitys)
            {
                AIController controller;
                if (Controllers.TryGetValue(entity, out controller))
                {
                    controller.Move();
                }
            }
        }

        /// <summary>
        /// Intentionally empty; the manager does no per-frame work.
        /// </summary>
        public void Update()
        {
        }

        #endregion
    }
}
