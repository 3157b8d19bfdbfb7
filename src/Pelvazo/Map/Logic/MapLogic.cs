/*
 * Holds one map's stages in list order, tracks which stage is current, and raises add, remove and
 * change events around those edits. Name and Background report changes through the base's
 * NotifyPropertyChanged only when the value differs. Next/previous lookup walks the list from the
 * current stage to the nearest Unlocked one.
 */
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Pelvazo.Map.Logic
{
	public class MapLogic : MapPointLogic
	{
		private int							id;
		private string						name;
		private string						background;

		private List<StageLogic>            stages;

		private StageLogic                  currentStage;

		private OnStageAddedHandler         onStageAdded;
		private OnStageRemovedHandler       onStageRemoved;
		private OnStageChangedHandler       onStageChanged;

		/// <summary>
		/// State and coordinates go to the base; the stage list starts empty, so Add works at once,
		/// while name and background stay null until set.
		/// </summary>
		public MapLogic( int id, string state, int x = 0, int y = 0 )
		: base( state, x, y )
		{
			this.id             = id;
			this.stages         = new List<StageLogic>();
		}

		public event OnStageAddedHandler OnStageAdded
		{
			// Synchronized on an instance accessor locks the object itself, so subscribe and
			// unsubscribe calls on one map run one at a time.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				onStageAdded += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				onStageAdded -= value;
			}
		}

		public event OnStageRemovedHandler OnStageRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				onStageRemoved += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				onStageRemoved -= value;
			}
		}

		public event OnStageChangedHandler OnStageChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				onStageChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				onStageChanged -= value;
			}
		}

		/// <summary>
		/// Wraps the live list, so later Add and Remove calls show through the returned view.
		/// </summary>
		public ReadOnlyCollection<StageLogic> ReadOnlyStages { get { return stages == null ? null : stages.AsReadOnly(); } }

		public StageLogic CurrentStage
		{
			get { 
				return currentStage;
			}

			// Unlike Name, this raises OnStageChanged with old and new stage even when the same
			// stage is assigned again.
			set {
				StageLogic old = currentStage;
				currentStage = value;

				if (onStageChanged != null) {
					onStageChanged( old, currentStage );
				}
			}
		}

		public int Id {
			get { return id; }
		}

		public string Name {
			get { 
				return name;
			}

			set {
				if ( name == value )
					return;

				name = value;

				NotifyPropertyChanged( "Name" );
			}
		}

		public string Background {
			get { 
				return background;
			}
			
			set {
				if( background == value )
					return;
				
				background = value;
				
				NotifyPropertyChanged( "Background" );
			}
		}

		/// <summary>
		/// Drops every stage-event subscriber at once.
		/// </summary>
		public void ClearEvents()
		{
			onStageAdded = null;
			onStageChanged = null;
			onStageRemoved = null;
		}

		public void Add( StageLogic stage )
		{
			stages.Add(stage);

			if( onStageAdded != null )
			{
				onStageAdded(stage);
			}
		}

		/// <summary>
		/// Insert throws ArgumentOutOfRangeException for an index outside 0..Count, and then no
		/// event is raised.
		/// </summary>
		public void Add( StageLogic stage, int index )
		{
			stages.Insert(index, stage);
			
			if( onStageAdded != null )
			{
				onStageAdded(stage);
			}
		}

		public void Remove( StageLogic stage )
		{
			// The removed event fires even when the stage wasn't in the list, and CurrentStage is
			// left as it was.
			stages.Remove(stage);

			if( onStageRemoved != null )
			{
				onStageRemoved(stage);
			}
		}

		public bool TryGetNextStage( out StageLogic stage, bool ignoreVisible = false, bool ignoreLock = false )
		{
			if ( CurrentStage == null ) {
				stage = null;
				return false;
			}

			// FindIndex gives -1 when the current stage isn't in this map's list.
			int index = stages.FindIndex( x => x == CurrentStage );
			// With four stages and current at index 1, the loop checks 2 then 3 and returns the
			// first Unlocked; at index 3 it returns false without scanning.
			if ( index < 0 || index == stages.Count - 1 ) {
				stage = null;
				return false;
			}
			
			for ( int i = index + 1; i < stages.Count; ++i ) {
				stage = stages[i];
				if ( stage.State == MapPointState.Unlocked ) {
					return true;
				}
			}
			
			stage = null;
			return false;
		}
				
		public bool TryGetPreviousStage( out StageLogic stage, bool ignoreVisible = false, bool ignoreLock = false )
		{
			if ( CurrentStage == null ) {
				stage = null;
				return false;
			}

			int index = stages.FindIndex( x => x == CurrentStage );
			// Index 0 or not found leaves nothing earlier to return.
			if ( index <= 0 ) {
				stage = null;
				return false;
			}

			for ( int i = index - 1; i >= 0; --i ) {
				stage = stages[i];
				if ( stage.State == MapPointState.Unlocked ) {
					return true;
				}
			}
			
			stage = null;
			return false;
		}
	}
}
