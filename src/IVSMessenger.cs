using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JALLATIX.EIVS.CoreService
{
	#region IVSMessenger<T>

	/** 
	 * IVSMessenger的基本思路：
	 * 		通过使用类型作为消息Key，来监控消息（如果T为Type），则方法泛型的方法可以使用类型来作为
	 *  
	 * 		支持带参数的消息和无参数的消息
	 *		被订阅方的具体方法可以用匿名委托方法或任意声明的委托方法，比如：Action，Action<T>等
	 *
	 *		生成代理方法委托对象时，没有单独缓存委托对象，因为异步处理的问题，如果缓存起来可能会有异常。目前没有缓存，直接生成通用的无参数委托，
	 *		并通过ＤｙｎａmicＩｎｖｏｋｅ调用，这种方式性能不如直接调用委托对象，但通用性强，也可以实现每条消息参数和类型的动态性。
	 */
	public abstract class IVSMessenger<T>
	{
		/// <summary>
		/// One map per messenger instance, so subscriptions made on one instance are never seen by
		/// another.
		/// </summary>
		protected readonly IVSMessageToActionsMap<T> _messageToActionsMap = new IVSMessageToActionsMap<T>();

		protected IVSMessenger()
		{
		}

		//此内部类用于缓存消息和调用者之间的映射
		protected class IVSMessageToActionsMap<T1>
		{
			/// <summary>
			/// Each list keeps subscription order, which is the tie-break among handlers of equal
			/// priority. The map is also the lock for the lists it holds.
			/// </summary>
			internal readonly Dictionary<T1, List<IVSWeakAction>> _map = new Dictionary<T1, List<IVSWeakAction>>();

			/// <summary>
			/// A null message throws here, while Subscribe has already dropped a null callback
			/// without error.
			/// </summary>
			internal void AddAction(T1 msg, Delegate action, int priority)
			{
				if (msg == null)
					throw new ArgumentNullException("msg");
				if (action == null)
					throw new ArgumentNullException("action");
				lock (_map)
				{
					if (!_map.ContainsKey(msg))
						_map[msg] = new List<IVSWeakAction>();
					_map[msg].Add(new IVSWeakAction(action, priority));
				}
			}

			internal void RemoveAction(T1 msg, Delegate action)
			{
				// Unlike subscribing, a null message or callback is logged and ignored rather than
				// thrown.
				if (msg == null)
				{
					LogService.Error("RemoveAction but msg is null");
					return;
				}
				if (action == null)
				{
					LogService.Error("RemoveAction but action is null");
					return;
				}
				lock (_map)
				{
					List<IVSWeakAction> targetList;
					_map.TryGetValue(msg, out targetList);
					if (targetList != null)
					{
						// A subscription matches on delegate type, method and target reference, so
						// a delegate over the same method on another instance is left alone. Only
						// the first match is removed, so a handler subscribed twice needs two
						// removals.
						var type = action.GetType();
						var mi = action.Method;
						var target = action.Target;
						var index = -1;
						for (int i = 0; i < targetList.Count; i++)
						{
							IVSWeakAction wa = targetList[i];
							if (wa._delegateType == type &&
                                wa._method == mi &&
                                (wa._targetRef == null ? target == null : wa._targetRef == target))
							{
								index = i;
								break;
							}
						}
						if (index > -1)
						{
							targetList.RemoveAt(index);
						}
					}
				}
			}

			internal void RemoveActions(T1 msg)
			{
				lock (_map)
				{
					if (_map.ContainsKey(msg))
					{
						_map.Remove(msg);
					}
				}
			}

			/// <summary>
			/// Drops every subscription whose target is this exact object, across all messages.
			/// Lists left empty stay in the map until the indexer next reads that key.
			/// </summary>
			internal void RemoveActions(object target)
			{
				lock (_map)
				{
				    foreach (var l in _map.Values)
				        l.RemoveAll(wa => target == wa._targetRef);
				}
			}

			/// <summary>
			/// Returns the stored list itself, not a copy. An unknown or empty key gives null, and
			/// an empty list is pruned from the map on the way.
			/// </summary>
			internal List<IVSWeakAction> this[T1 msg]
			{
				get
				{
					if (msg == null)
						return null;
					lock (_map)
					{
						if (!_map.ContainsKey(msg))
							return null;
						var listAction = _map[msg];
						if (listAction == null || listAction.Count == 0)
						{
							_map.Remove(msg);
							return null;
						}
						return listAction;
					}
				}
			}
		}

		//此内部类用于缓存委托对象的缓存的内容：
		//1. 委托的类型
		//2. 委托对象
		//3. 带有参数的异步执行的标记
		protected class IVSWeakAction
		{
			/// <summary>
			/// Keeps the parts of a delegate so a fresh delegate can be built for each
			/// notification; the target is held as a plain object reference.
			/// </summary>
			internal Type _delegateType;
			internal readonly MethodInfo _method;
			internal readonly object _targetRef;
		    internal int Priority { get; set; }

            internal IVSWeakAction(Delegate action, int priority)
			{
                if (action != null)
                {
                    _delegateType = action.GetType();
                    _targetRef = action.Target;
                    _method = action.Method;
                    Priority = priority;
                }
            }

			/// <summary>
			/// A null target means a static method, which is bound without an instance. Returns
			/// null if binding fails, and callers then skip the handler.
			/// </summary>
			internal Delegate CreateAction()
			{
				if (_targetRef == null)
				{
					return Delegate.CreateDelegate(_delegateType, _method);
				}
				else
				{
					try
					{
                        return Delegate.CreateDelegate(_delegateType, _targetRef, _method);
                    }
					catch (Exception ex)
					{
						LogService.Debug("Messager Weakreference:" + _delegateType.Name + _method.Name);
					    LogService.Error(ex);
					}
					return null;
				}
			}
		}

		#region 处理核心的方法

		public void Subscribe(T msg, Delegate callback, int priority = 0)
		{
			if (callback != null)
				_messageToActionsMap.AddAction(msg, callback, priority);
		}

		public void Unsubscribe(T msg, Delegate callback)
		{
			_messageToActionsMap.RemoveAction(msg, callback);
		}

		public void Unsubscribe(T msg)
		{
			_messageToActionsMap.RemoveActions(msg);
		}

		public void Unsubscribe(object target)
		{
			_messageToActionsMap.RemoveActions(target);
		}

		public virtual void NotifyAll(T msg, params object[] args)
		{
			if (msg == null)
				return;
			var actions = _messageToActionsMap[msg];
			DoCallback(actions, false, args);
		}

		public virtual void NotifyAllAsyn(T msg, params object[] args)
		{
			if (msg == null)
				return;
			var actions = _messageToActionsMap[msg];
			DoCallback(actions, true, args);
		}

	    /// <summary>
	    /// 检查可调用的委托对象的参数是否符合参数要求
	    /// </summary>
	    /// <param name="callback"></param>
	    /// <param name="args"></param>
	    /// <returns></returns>
	    protected virtual bool IsMatchParam(Delegate callback, params object[] args)
	    {
	        // Only the number of parameters is checked; an argument of the wrong type passes here
	        // and fails inside DynamicInvoke.
	        if (callback != null)
	        {
	            var parameterInfos = callback.Method.GetParameters();
	            // Calling NotifyAll(msg) with no extra arguments yields an empty array, not null,
	            // so this branch is reached only by an explicit null.
	            if (args == null)
	            {
	                //如果调用的参数为空，则调用对象的方法的参数也必须为空
	                return parameterInfos == null || parameterInfos.Length== 0;
	            }
	            else if (parameterInfos.Length == args.Length)
	            {
	                return true;
	            }
	        }
	        return false;
	    }

        protected virtual void DoCallback(List<IVSWeakAction> actions, bool isAsyn, params object[] args)
		{
			if (actions == null)
			    return;

			// Lower Priority runs first, and the sort is stable, so equal priorities keep
			// subscription order. The sorted copy is taken once, under the map's lock, so handlers
			// that subscribe or unsubscribe during this pass, on any thread, do not change it.
			List<IVSWeakAction> sorted;
			lock (_messageToActionsMap._map)
			    sorted = actions.OrderBy(p => p.Priority).ToList();
			Action docallback = () =>
			{
			    sorted.ForEach(action =>
			    {
			        var callback = action.CreateAction();
			        try
			        {
			            if (IsMatchParam(callback, args))
			                callback.DynamicInvoke(args);
			        }
			        catch (Exception ex) when (isAsyn)
			        {
			            LogService.Error(ex);
			        }
			    });
			};
			if (isAsyn)
			{
				// The batch runs on a thread-pool thread and this returns at once; handlers within
				// the batch still run one after another, and one that throws is logged without
				// stopping the rest.
				docallback.BeginInvoke(null, null);
			}
			else
			{
				docallback();
			}
		}
		#endregion
	}
	#endregion

	#region IVSGeneralMessager

	/// <summary>
	/// 通用的IVSMessager
	/// 
	/// IVSMessager需求思考：
	/// 
	/// 1）允许使用func订阅
	/// 2）允许使用类型进行管理订阅
	/// </summary>
	public class IVSGeneralMessenger : IVSMessenger<object>
	{
	}

	#endregion

	#region TypeMessenger

	/// <summary>
	/// 此消息机制通过泛方法使用类型作为Key来进行消息订阅和通知通信，可以带参数消息
	/// IVSMessager分为类型消息机制和通用消息机制
	/// 类型消息机制是通过数据的类型来进行消息订阅和通知机制的
	/// 通用消息机制可以使用任意类型作为消息的Key进行消息的订阅和通知机制
	/// </summary>
	public class TypeMessenger: IVSMessenger<Type>
	{
	    public TypeMessenger()
		{
		}

		#region 扩展的方法:

		/// <summary>
		/// 通知带一个参数所有订阅方
		/// </summary>
		/// <param name="obj"></param>
		public void NotifyAll(object obj)
		{
			// The key is the exact runtime type, so subscribers to a base class or interface of
			// obj are not notified.
			if (obj != null)
				base.NotifyAll(obj.GetType(), new[] {obj});
		}

		/// <summary>
		/// 异步通知带一个参数所有订阅方
		/// </summary>
		/// <param name="obj"></param>
		public void NotifyAllAsyn(object obj)
		{
			if (obj != null)
				base.NotifyAllAsyn(obj.GetType(), new[] {obj});
		}

        /// <summary>
        /// 增加一个扩展方法，类似于事件的订阅：
        /// 所有订阅过的都会收到通知
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="callback"></param>
        /// <param name="priority"></param>
        public void Subscribe<T>(Delegate callback, int priority = 0)
        {
            // Subscribe<Foo> receives only objects whose runtime type is exactly Foo, because
            // NotifyAll(object) picks its key the same way.
            Subscribe(typeof(T), callback, priority);
        }

		#endregion
	}

	#endregion

	#region OnceOffMessenger

	/// <summary>
	/// 一次性消息，由于FunRemote的设计时单线程的，可以
	/// 忽略一次消息没有被拿走的情况
	/// </summary>
	public class OnceOffMessenger : IVSGeneralMessenger
	{
		/// <summary>
		/// Each subscription fires at most once: it is removed from the shared list after it runs,
		/// so the next notification for that key finds nothing. Priority is ignored here, and
		/// handlers run in subscription order.
		/// </summary>
		protected override void DoCallback(List<IVSWeakAction> actions, bool isAsyn, params object[] args)
		{
			if (actions == null)
				return;
			Action docallback = () =>
			{
				while (actions.Count > 0)
				{
					IVSWeakAction action = actions[0];
					Delegate callback = action.CreateAction();
					try
					{
						if (IsMatchParam(callback, args))
							callback.DynamicInvoke(args);
					}
					catch (Exception ex) when (isAsyn)
					{
						LogService.Error(ex);
					}
					// Removal comes after the call, so in a synchronous pass a handler that throws
					// stays subscribed and ends the loop; asynchronously it is logged and removed.
					lock (_messageToActionsMap._map)
						actions.RemoveAt(0);
				}
			};
			if (isAsyn)
			{
				docallback.BeginInvoke(null, null);
			}
			else
			{
				docallback();
			}
		}
	}

	#endregion
}
