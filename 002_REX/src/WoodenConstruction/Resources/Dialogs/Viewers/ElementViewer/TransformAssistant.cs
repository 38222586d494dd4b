/*
 * Manages WPF transforms on a FrameworkElement through a single TransformGroup held in its
 * RenderTransform or LayoutTransform. The group holds at most one child of each exact transform
 * type. ExtractTransform finds a child by exact type, and AddTransform creates the group when the
 * slot is empty or holds a MatrixTransform, then rejects duplicate types. The rotate and scale
 * helpers build a transform, add it, and return it so callers can change it later.
 */
using System.Windows.Media;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
	static class TransformAssistant
	{
		/// <summary>
		/// A null or MatrixTransform slot yields null, and any other non-group transform throws.
		/// Matching uses GetType equality, so a subclass of the desired type is not found.
		/// </summary>
		public static Transform ExtractTransform(System.Windows.FrameworkElement targetElement, System.Type desiredTransform, bool extractFromRenderTransform) {
			Transform transform = extractFromRenderTransform ? targetElement.RenderTransform : targetElement.LayoutTransform;
			if (transform == null || transform is MatrixTransform) return null;
			if (!(transform is TransformGroup))
				throw new System.InvalidOperationException("Only TransformGroup may be added directly to any FrameworkElement object");
			foreach (Transform t in (transform as TransformGroup).Children) {
				if (t.GetType() == desiredTransform) return t;
			}
			return null;
		}

		public static void AddTransform(System.Windows.FrameworkElement targetElement, Transform transformToAdd, bool addToRenderTransform) {
			Transform transform = addToRenderTransform ? targetElement.RenderTransform : targetElement.LayoutTransform;
			if (transform != null && !(transform is TransformGroup) && !(transform is MatrixTransform))
				throw new System.InvalidOperationException("Only TransformGroup may be added directly to any FrameworkElement object");
			// An existing MatrixTransform is replaced by the new empty group and is not kept as a
			// child.
			if (transform == null || transform is MatrixTransform)
				transform = new TransformGroup();
			// The duplicate check throws before anything is added; when the slot held a
			// MatrixTransform, ExtractTransform returns null, so the check passes.
			if (ExtractTransform(targetElement, transformToAdd.GetType(), addToRenderTransform) != null)
				throw new System.ArgumentException("Transform already added");
			(transform as TransformGroup).Children.Add(transformToAdd);
			// Assigning the group back makes a newly created group take effect; an existing group
			// is simply reassigned.
			if (addToRenderTransform) targetElement.RenderTransform = transform;
			else targetElement.LayoutTransform = transform;
		}

		public static RotateTransform AddRotateTransform(System.Windows.FrameworkElement targetElement, bool addToRenderTransform, double angle, double xCenter, double yCenter) {
			RotateTransform rotate = new RotateTransform();
			rotate.Angle = angle;
			rotate.CenterX = xCenter;
			rotate.CenterY = yCenter;
			AddTransform(targetElement, rotate, addToRenderTransform);
			return rotate;
		}

		public static RotateTransform AddRotateTransform(System.Windows.FrameworkElement targetElement, bool addToRenderTransform, double angle) {
			// The centre is taken from the size at call time: a 200×100 element rotates about
			// (100, 50). Before layout, ActualWidth and ActualHeight are 0, which gives (0, 0),
			// and later resizes do not move the centre.
			return AddRotateTransform(targetElement, addToRenderTransform, angle, targetElement.ActualWidth * 0.5, targetElement.ActualHeight * 0.5);
		}

		public static ScaleTransform AddScaleTransform(System.Windows.FrameworkElement targetElement, bool addToRenderTransform, double xScale, double yScale, double xCenter, double yCenter) {
			ScaleTransform scale = new ScaleTransform();
			scale.CenterX = xCenter;
			scale.CenterY = yCenter;
			scale.ScaleX = xScale;
			scale.ScaleY = yScale;
			AddTransform(targetElement, scale, addToRenderTransform);
			return scale;
		}
	}
}
