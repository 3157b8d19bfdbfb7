/*
 * Contract for resizing an object, with a Size, an IsScaling flag, paired Scale and Scaled calls,
 * and DoScale and DidScale events.
 */
using System;

using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IScalable
	{
		event EventHandler<ScaleEventArgs> DoScale;
		event EventHandler<ScaleEventArgs> DidScale;

		float Size { get; }
		bool IsScaling { get; }

		void Scale(float size);
		void Scaled();
	}
}
