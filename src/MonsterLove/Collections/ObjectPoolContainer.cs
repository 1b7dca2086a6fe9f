/*
 * Wraps one pooled item with a Used flag that Consume sets and Release clears, marking whether it
 * is checked out.
 */
namespace MonsterLove.Collections
{
	public class ObjectPoolContainer<T>
	{
		T item;
		public bool Used
		{
			get;
			private set;
		}
		public void Consume()
		{
			Used = true;
		}

		public T Item
		{
			get
			{
				return this.item;
			}
			set
			{
				item = value;
			}
		}
		public void Release()
		{
			Used = false;
		}
	}
}
