/*
 * Base class that raises PropertyChanged by name or by a property lambda. It can also run an
 * action whenever any of a listed set of properties changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace JALLATIX.EIVS.CoreService.Utils
{
  public class PropertyChangedNotifier : INotifyPropertyChanged
  {

    public event PropertyChangedEventHandler PropertyChanged;


    protected virtual void NotifyPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        try
        {
            // An exception thrown by a handler is logged rather than passed to the setter.
            // Handlers after the throwing one are not called for that raise.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        catch(Exception ex)
        {
            LogService.Error(ex);
        }

      }
    }

    public virtual void NotifyPropertyChanged<T>(Expression<Func<T>> propertyExpression)
    {
      // Only a direct member access such as () => Name is recognised. Any other lambda body raises
      // nothing.
      MemberExpression me = propertyExpression.Body as MemberExpression;
      if (me != null)
      {
        this.NotifyPropertyChanged(me.Member.Name);
      }
    }

    /// <summary>
    /// The handler added below is never removed, so the action runs on every matching change for
    /// the object's whole lifetime. Calling this twice adds a second handler.
    /// </summary>
    protected virtual void RegisterPropertyDependency(Action action, params Expression<Func<object>>[] propertyExpressions)
    {
      // Expressions over value-type properties are boxed into Convert nodes, whose operand is the
      // MemberExpression.
      var list = propertyExpressions
        .Select(p => new { p, me = (p.Body is UnaryExpression ? ((UnaryExpression)p.Body).Operand : p.Body) as MemberExpression })
        .Where(e => e.me != null)
        .Select(e => e.me.Member.Name)
        .ToList();
      this.PropertyChanged += (sender, args) =>
      {
        if (list.Contains(args.PropertyName))
        {
          action();
        }
      };
    }
  }
}
