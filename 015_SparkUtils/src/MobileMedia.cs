/*
 * Keeps a moving average of the most recent values, up to a fixed window size. A running sum makes
 * each Add and each read of Media constant-time. Media is 0 while no values are held.
 */
namespace Spark.Utils
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Manages concept of mobile media.
	/// </summary>
	public class MobileMedia : ICloneable
	{
		/// <summary>
		/// Default maximum size of the media.
		/// </summary>
		private const int DEFAULT_MAX_SIZE = 10;

		/// <summary>
		/// History size of the media.
		/// </summary>
		private int maxSize;

		/// <summary>
		/// Stores the current sum of all values.
		/// </summary>
		private double sum;

		/// <summary>
		/// Initializes a new instance of the <see cref="MobileMedia"/> class.
		/// </summary>
		public MobileMedia()
		{
			this.maxSize = DEFAULT_MAX_SIZE;
			this.History = new Queue<double>(this.maxSize);
			this.sum = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MobileMedia"/> class.
		/// </summary>
		/// <param name="maxSize">Maximum size of the media.</param>
		public MobileMedia(int maxSize)
		{
			// A zero or negative size falls back to the default of 10.
			this.maxSize = maxSize > 0 ? maxSize : DEFAULT_MAX_SIZE;
			this.History = new Queue<double>(this.maxSize);
			this.sum = 0;
		}

		/// <summary>
		/// Gets values history.
		/// </summary>
		public Queue<double> History { get; private set; }

		/// <summary>
		/// Gets media value of the managed queue.
		/// </summary>
		public double Media
		{
			get { return (History.Count != 0) ? sum / History.Count : 0; }
		}

		/// <summary>
		/// Add a new value to the current history of the media.
		/// </summary>
		/// <param name="val">Value to add.</param>
		public void Add(double val)
		{
			// Once full, the oldest value leaves the sum before the new one enters. With size 3,
			// adding 1, 2 and 3 gives sum 6 and Media 2, then adding 4 drops 1 for sum 9 and Media
			// 3. Values put into or taken from the public History directly are not reflected in
			// sum.
			if (History.Count >= maxSize)
			{
				sum -= History.Dequeue();
			}
			sum += val;
			History.Enqueue(val);
		}

		/// <summary>
		/// Clear all datas.
		/// </summary>
		public void Clear()
		{
			History.Clear();
			sum = 0;
		}

		/// <summary>
		/// Creates a copy of the current instance.
		/// </summary>
		/// <returns>Copied current managed <see cref="MobileMedia"/> instance.</returns>
		public object Clone()
		{
			// The initializer can set private fields because it runs inside the class. The queue
			// is copied, so the clone and the original average independently.
			return new MobileMedia
			{
				maxSize = this.maxSize, sum = this.sum, History = new Queue<double>(this.History)
			};
		}
	}
}
