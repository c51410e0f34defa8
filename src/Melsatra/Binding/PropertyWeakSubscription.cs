using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Melsatra
{
	/// <summary>
	/// Calls back when one property of a model changes. The model holds the callback's target
	/// weakly, so a subscription never keeps a view alive.
	/// </summary>
	public static class PropertyWeakSubscription
	{
		/// <summary>
		/// Does not call back on subscribe. Dispose detaches; a disposed subscription is not called,
		/// even when it is disposed while the same change is being dispatched.
		/// </summary>
		public static IDisposable Subscribe<TSource, TProp>(TSource source, Expression<Func<TProp>> property, Action onChanged)
			where TSource : INotifyPropertyChanged
		{
			return new Subscription(source, ((MemberExpression)property.Body).Member.Name, onChanged);
		}

		private class Subscription : IDisposable
		{
			private readonly INotifyPropertyChanged _source;
			private readonly string _propertyName;
			private readonly WeakReference _target;
			private readonly MethodInfo _method;
			private bool _disposed;

			public Subscription(INotifyPropertyChanged source, string propertyName, Action onChanged)
			{
				_source = source;
				_propertyName = propertyName;
				_target = onChanged.Target == null ? null : new WeakReference(onChanged.Target);
				_method = onChanged.Method;
				_source.PropertyChanged += OnPropertyChanged;
			}

			private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				if (_disposed || e.PropertyName != _propertyName)
				{
					return;
				}
				object target = _target == null ? null : _target.Target;
				if (_target != null && target == null)
				{
					Dispose();
					return;
				}
				_method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			}

			public void Dispose()
			{
				_disposed = true;
				_source.PropertyChanged -= OnPropertyChanged;
			}
		}
	}
}
