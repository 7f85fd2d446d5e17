/*
 * Contract for controls that lay themselves out for a given target size.
 */
using System.Windows;

namespace EmpireOfSmoke.Contracts {
	public interface IGameControl {
		void Position(Size a_targetSize);
	}
}
