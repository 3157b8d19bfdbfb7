using System;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Logic.Objectives.Results;

namespace Pelvazo.Game.Logic.Board.Tiles
{
    public class Normal : TileBase
    {
        public Normal(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.Normal; }
    }

    /// <summary>GameManager puts the character on it.</summary>
    public class Start : TileBase
    {
        public Start(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.Start; }
    }

    /// <summary>Plain floor: the data says nothing of where it leads.</summary>
    public class Stairs : TileBase
    {
        public Stairs(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.Stairs; }
    }

    /// <summary>
    /// The variation names who must reach it: "Witch" for the witch soldier, else the character.
    /// </summary>
    public class Goal : TileBase
    {
        public Goal(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.Goal; }

        public string GoalTarget { get { return Variation; } }
    }

    /// <summary>
    /// Crumbles by one each time a mover steps off it; the view destroys it below 1.
    /// </summary>
    public class Breakable : TileBase, IInteractable, IMemento
    {
        public Breakable(string variation, GameProperties properties) : base(variation, properties)
        {
            Type = TileType.Breakable;
            HP = properties.ContainsKey("hp") ? int.Parse(properties["hp"]) : 1;
        }

        public int HP { get; private set; }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            if (trigger != InteractionTriggerType.MovedFrom)
                return;
            AddMemento(new DamageMemento() { Hp = HP });
            HP--;
            OnInteracted();
        }

        protected override void Restore(MementoBase mementoData)
        {
            HP = ((DamageMemento)mementoData).Hp;
        }
    }

    /// <summary>
    /// A sliding mover stops on it. Type Stone also stands for StartStone, which is a start.
    /// </summary>
    public class Stone : TileBase, IInteractable
    {
        public Stone(string variation, GameProperties properties, bool isStart = false) : base(variation, properties)
        {
            Type = TileType.Stone;
            this.isStart = isStart;
        }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            var movable = entity as IMovable;
            if (trigger != InteractionTriggerType.MovedTo || movable == null)
                return;
            OnInteracted();
            movable.Pause();
        }
    }

    /// <summary>
    /// A mover that lands in it falls; Noa jumps over it instead. Nothing can land in it from a
    /// jump.
    /// </summary>
    public class Pitfall : TileBase, IInteractable
    {
        public Pitfall(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.Pitfall; }

        public override bool CanJumpTile(Direction direction) { return false; }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            if (trigger == InteractionTriggerType.MoveTo && entity.Type == EntityType.Noa)
                ((IJumpable)entity).Jump(this);

            if (trigger != InteractionTriggerType.MovedTo || !(entity is IMovable))
                return;
            OnInteracted();
            var character = entity as CharacterBase;
            if (character != null)
                character.Die(ResultType.DiedFromPitfall, "default");
            else
                entity.Destroy();
        }
    }

    /// <summary>
    /// Sends a mover that arrives on it on in its Orientation.
    /// </summary>
    public class Arrow : TileBase, IInteractable
    {
        public Arrow(string variation, GameProperties properties) : base(variation, properties)
        {
            Type = TileType.Arrow;
            Orientation = ParseDirection(properties);
        }

        public Direction Orientation { get; private set; }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            var controllable = entity as IControllable;
            if (trigger != InteractionTriggerType.MovedTo || controllable == null)
                return;
            OnInteracted();
            controllable.HandleMoveDirection(Orientation, this);
        }
    }

    /// <summary>
    /// A jumper arriving on it jumps on; direction is the way it was going.
    /// </summary>
    public class Spring : TileBase, IInteractable
    {
        public Direction direction;

        public Spring(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.Spring; }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            var jumpable = entity as IJumpable;
            if (trigger != InteractionTriggerType.MovedTo || jumpable == null)
                return;
            this.direction = direction;
            OnInteracted();
            jumpable.Jump(this);
        }
    }

    /// <summary>
    /// Can be passed only along its Orientation, either way.
    /// </summary>
    public class Tunnel : TileBase, IInteractable
    {
        public event EventHandler Collided;
        public event EventHandler Entered;
        public event EventHandler Exited;

        public Tunnel(string variation, GameProperties properties) : base(variation, properties)
        {
            Type = TileType.Tunnel;
            Orientation = ParseDirection(properties);
        }

        public Direction Orientation { get; protected set; }

        public override bool CanEnter(Direction direction)
        {
            return direction == Orientation || direction == Orientation.Opposite();
        }

        public override bool CanJumpTile(Direction direction) { return CanEnter(direction); }

        /// <summary>A mover ran into a closed side.</summary>
        public void Bump()
        {
            if (Collided != null)
                Collided(this, EventArgs.Empty);
        }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            if (trigger == InteractionTriggerType.MovingTo && Entered != null)
                Entered(this, EventArgs.Empty);
            if (trigger == InteractionTriggerType.MovingFrom && Exited != null)
                Exited(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A tunnel that turns a quarter clockwise each time a mover has passed through it.
    /// </summary>
    public class MovingTunnel : Tunnel, IRotatable, IMemento
    {
        public event EventHandler Rotated;

        public MovingTunnel(string variation, GameProperties properties) : base(variation, properties) { Type = TileType.MovingTunnel; }

        public void Rotate(Direction direction)
        {
            Orientation = direction;
            if (Rotated != null)
                Rotated(this, EventArgs.Empty);
        }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            base.Interact(entity, direction, trigger);
            if (trigger != InteractionTriggerType.MovedFrom)
                return;
            AddMemento(new RotateMemento() { orientation = Orientation });
            Rotate(Orientation.Next());
        }

        protected override void Restore(MementoBase mementoData)
        {
            Orientation = ((RotateMemento)mementoData).orientation;
        }
    }

    /// <summary>
    /// Stepping on it flips Enable and switches every wall of its floor.
    /// </summary>
    public class Switch : TileBase, IInteractable, IMemento
    {
        public Switch(string variation, GameProperties properties) : base(variation, properties)
        {
            Type = TileType.Switch;
            Enable = properties["enable"] == "true";
        }

        public bool Enable { get; private set; }
        public int ExecuteCount { get; private set; }

        public override void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger)
        {
            if (trigger != InteractionTriggerType.MovedTo)
                return;
            AddMemento(new SwitchMemento() { Enable = Enable, ExecuteCount = ExecuteCount });
            Enable = !Enable;
            ExecuteCount++;
            SwitchWalls();
            OnInteracted();
        }

        void SwitchWalls()
        {
            foreach (var tile in Floor.BoardTiles)
            {
                var switchable = tile as ISwitchable;
                if (switchable != null)
                    switchable.Switch();
            }
        }

        protected override void Restore(MementoBase mementoData)
        {
            var memento = (SwitchMemento)mementoData;
            // Each run switched every wall once, so the walls are switched back as often.
            for (int i = memento.ExecuteCount; i < ExecuteCount; i++)
                SwitchWalls();
            Enable = memento.Enable;
            ExecuteCount = memento.ExecuteCount;
        }
    }

    /// <summary>
    /// Blocks unless Passable; a switch flips it.
    /// </summary>
    public class Wall : TileBase, ISwitchable
    {
        public event EventHandler Switched;

        public Wall(string variation, GameProperties properties) : base(variation, properties)
        {
            Type = TileType.Wall;
            Passable = properties["passable"] == "true";
        }

        public bool Passable { get; private set; }

        public override bool CanEnter(Direction direction) { return Passable; }

        public override bool CanJumpTile(Direction direction) { return Passable; }

        public void Switch()
        {
            Passable = !Passable;
            if (Switched != null)
                Switched(this, EventArgs.Empty);
        }
    }
}
