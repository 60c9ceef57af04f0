/*
 * Places each MaterialToast in an adorner layer over its owner and groups the adorners so toasts
 * sharing an owner and location move together. CreateAdorner attaches the adorner either to a
 * window's Content (creating a Grid first if the window has none) or to the owner element itself
 * with clipping, then files it into a matching group. ShowToast and HideToast shift toasts in a
 * group by the size plus margins of the toast being shown or hidden, and SetToastsFinalPosition
 * settles the same toasts HideToast moved. RemoveAdorner detaches the size handler, removes the
 * adorner and clears the owner's clip once no group with that owner remains.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace Xceed.Wpf.Toolkit
{
  internal class MaterialToastAdornerManager
  {
    /// <summary>
    /// Outer list holds groups; each inner list holds adorners of toasts with equal Location and
    /// Owner, in creation order, and a group is dropped when it empties.
    /// </summary>
    private List<List<MaterialToastAdorner>> _adornerList;

    internal MaterialToastAdornerManager()
    {
      _adornerList = new List<List<MaterialToastAdorner>>();
    }

    internal void CreateAdorner(MaterialToast toast)
    {
      MaterialToastAdorner toastAdorner = null;

      // A Window owner is adorned through its Content element, while any other owner is adorned
      // directly.
      if(toast.GetOwner() is Window ownerWindow)
      {
        if(ownerWindow.Content == null)
        {
          //The Content must be set before I can get the AdornerLayer
          ownerWindow.Content = new System.Windows.Controls.Grid();
          ownerWindow.UpdateLayout();
        }

        AdornerLayer adorner = AdornerLayer.GetAdornerLayer(ownerWindow.Content as System.Windows.Media.Visual);

        if(adorner == null)
        {
          // With no adorner layer nothing is recorded, so later lookups for this toast return null
          // and Show, Hide and Remove do nothing for it.
          return;
        }

        // RemoveEventHandlers unsubscribes this handler when the toast is removed.
        ownerWindow.SizeChanged += toast.WindowOwner_SizeChanged;

        toastAdorner = new MaterialToastAdorner(ownerWindow.Content as UIElement)
        {
          Toast = toast
        };

        adorner.Add(toastAdorner);
      }
      else
      {
        AdornerLayer adorner = AdornerLayer.GetAdornerLayer(toast.GetOwner());

        if(adorner == null)
        {
          return;
        }

        // The clip uses the owner's current ActualWidth and ActualHeight, so toasts sliding in or
        // out are not drawn past the owner's bounds.
        toast.GetOwner().Clip = new System.Windows.Media.RectangleGeometry(new Rect(0, 0, toast.GetOwner().ActualWidth, toast.GetOwner().ActualHeight));

        toastAdorner = new MaterialToastAdorner(toast.GetOwner())
        {
          Toast = toast,
          IsClipEnabled = true
        };

        adorner.Add(toastAdorner);
      }

      AddAdornerToList(toastAdorner);

      toast.UpdateLayout();
    }

    internal void RemoveAdorner(MaterialToast toast)
    {
      // Runs before the adorner lookup, so the handler is detached even when no adorner was
      // recorded.
      RemoveEventHandlers(toast);

      MaterialToastAdorner toastAdorner = GetAdorner(toast);

      if(toastAdorner != null)
      {
        RemoveAdornerFromList(toastAdorner);

        // Uses the same layer choice as CreateAdorner: window content for windows, the owner
        // element otherwise.
        AdornerLayer adorner = AdornerLayer.GetAdornerLayer((toast.GetOwner() is Window window) ? window.Content as System.Windows.Media.Visual : toast.GetOwner());

        if(adorner != null)
        {
          adorner.Remove(toastAdorner);
        }

        toastAdorner.RemoveToast();
        toastAdorner = null;
        // The clip stays if any remaining group's first toast has the same Owner, because those
        // toasts still rely on it.
        bool clipNeeded = false;

        foreach(List<MaterialToastAdorner> adornerList in _adornerList)
        {
          if(adornerList.Count > 0)
          {
            if(Equals(adornerList[0].Toast.Owner, toast.Owner))
            {
              clipNeeded = true;

              break;
            }
          }
        }

        if(!clipNeeded)
        {
          toast.GetOwner().Clip = null;
        }
      }
    }

    internal void ShowToast(MaterialToast toastToShow, Storyboard storyboard)
    {
      List<MaterialToastAdorner> adornerList = GetAdornerList(toastToShow);

      if(adornerList == null)
      {
        return;
      }

      foreach(MaterialToastAdorner adorner in adornerList)
      {
        // Every toast in the group, the shown one included, moves by the shown toast's extent; for
        // example, ActualHeight 50 with top and bottom margins of 5 gives a vertical move of 60.
        if(toastToShow.SlidingDirection == System.Windows.Controls.Orientation.Vertical)
        {
          adorner.Toast.MoveToast(toastToShow.ActualHeight + toastToShow.Margin.Bottom + toastToShow.Margin.Top, true, storyboard);
        }
        else
        {
          adorner.Toast.MoveToast(toastToShow.ActualWidth + toastToShow.Margin.Left + toastToShow.Margin.Right, true, storyboard);
        }
      }
    }

    internal void HideToast(MaterialToast toastToHide, Storyboard storyboard)
    {
      List<MaterialToastAdorner> adornerList = GetAdornerList(toastToHide);

      if(adornerList == null)
      {
        return;
      }

      // Only toasts from the start of the group up to and including the hidden one move; if the
      // toast is not found, FindIndex returns -1 and the loop is skipped.
      int currentIndex = adornerList.FindIndex(x => Equals(x.Toast, toastToHide));

      for(int index = 0; index <= currentIndex; ++index)
      {
        MaterialToast toast = adornerList[index].Toast;

        if(toastToHide.SlidingDirection == System.Windows.Controls.Orientation.Vertical)
        {
          toast.MoveToast(toastToHide.ActualHeight + toastToHide.Margin.Bottom + toastToHide.Margin.Top, false, storyboard);
        }
        else
        {
          toast.MoveToast(toastToHide.ActualWidth + toastToHide.Margin.Left + toastToHide.Margin.Right, false, storyboard);
        }
      }
    }

    internal void SetToastsFinalPosition(MaterialToast toastToHide)
    {
      List<MaterialToastAdorner> adornerList = GetAdornerList(toastToHide);

      if(adornerList == null)
      {
        return;
      }

      // Same range as HideToast, so exactly the toasts it moved are given their final position.
      int currentIndex = adornerList.FindIndex(x => Equals(x.Toast, toastToHide));

      for(int index = 0; index <= currentIndex; ++index)
      {
        adornerList[index].Toast.SetFinalPosition();
      }
    }

    private void AddAdornerToList(MaterialToastAdorner newAdorner)
    {
      foreach(List<MaterialToastAdorner> adornerList in _adornerList)
      {
        if(adornerList.Count > 0)
        {
          // A group is identified only by its first member's Location and Owner.
          if(adornerList[0].Toast.Location == newAdorner.Toast.Location && Equals(adornerList[0].Toast.Owner, newAdorner.Toast.Owner))
          {
            adornerList.Add(newAdorner);
            return;
          }
        }
      }

      List<MaterialToastAdorner> aList = new List<MaterialToastAdorner>
      {
        newAdorner
      };

      _adornerList.Add(aList);
    }

    private void RemoveAdornerFromList(MaterialToastAdorner adornerToRemove)
    {
      if(adornerToRemove == null)
      {
        return;
      }

      foreach(List<MaterialToastAdorner> adornerList in _adornerList)
      {
        if(adornerList.Count > 0)
        {
          if(adornerList[0].Toast.Location == adornerToRemove.Toast.Location && Equals(adornerList[0].Toast.Owner, adornerToRemove.Toast.Owner))
          {
            // Returning right after this avoids continuing to enumerate _adornerList after it may
            // have been modified.
            adornerList.Remove(adornerToRemove);

            if(adornerList.Count == 0)
            {
              _adornerList.Remove(adornerList);
            }

            return;
          }
        }
      }
    }

    /// <summary>
    /// Linear search by toast; returns null when the toast has no recorded adorner.
    /// </summary>
    private List<MaterialToastAdorner> GetAdornerList(MaterialToast toast)
    {
      foreach(List<MaterialToastAdorner> adornerList in _adornerList)
      {
        foreach(MaterialToastAdorner adorner in adornerList)
        {
          if(Equals(adorner.Toast, toast))
          {
            return adornerList;
          }
        }
      }

      return null;
    }

    private MaterialToastAdorner GetAdorner(MaterialToast toast)
    {
      foreach(List<MaterialToastAdorner> adornerList in _adornerList)
      {
        foreach(MaterialToastAdorner adorner in adornerList)
        {
          if(Equals(adorner.Toast, toast))
          {
            return adorner;
          }
        }
      }

      return null;
    }

    private void RemoveEventHandlers(MaterialToast toast)
    {
      if(toast.GetOwner() is Window window)
      {
        window.SizeChanged -= toast.WindowOwner_SizeChanged;
      }
    }
  }
}
