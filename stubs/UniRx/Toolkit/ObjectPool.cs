// Stands in for UniRx.Toolkit.ObjectPool: hands out instances that its subclass creates, made active as they are rented.
using UnityEngine;

namespace UniRx.Toolkit
{
	public abstract class ObjectPool<T> where T : Component
	{
		protected abstract T CreateInstance();

		public T Rent()
		{
			var instance = CreateInstance();
			instance.gameObject.SetActive(true);
			return instance;
		}
	}
}
