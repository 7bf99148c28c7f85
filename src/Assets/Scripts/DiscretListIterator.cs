/*
 * Walks a list of thresholds as a running total grows, raising NextIndex for each threshold passed
 * in order, and reports progress toward the next one.
 */
namespace aldetor
{
	public class DiscretListIterator
	{
		public event System.Action<int> NextIndex;

		float[] list;
		int idx;
		float current;

		public DiscretListIterator(float[] _list)
		{
			this.list = _list;
			this.idx = -1;
			this.current = 0.0f;
		}

		public float PercentageToNext
		{
			get 
			{ 
				if(this.idx >= this.list.Length-1) return 1.0f;

				float prevAmount = 0.0f;
				if(this.idx >= 0)
					prevAmount = this.list[this.idx];

				float nextAmount = this.list[this.idx+1];

				// With list {10, 30}, a total of 20 and index 0, this gives (20-10)/(30-10) = 0.5.
				return ((this.current - prevAmount) / (nextAmount - prevAmount));
			}
		}

		public void Increment(float _value)
		{
			current += _value;
			while((idx+1) < list.Length && list[idx+1] <= current)
			{
				if(NextIndex != null)
				{
					NextIndex(idx+1);
				}
				idx++;
			}
		}
	}
}
