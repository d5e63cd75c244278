/*
 * Declares a contract for registering, fetching and checking split tests by type, with separate
 * initialization and events reporting each test's lifecycle.
 */
using System;
using Common.Tools;
using Random = System.Random;

namespace SplitTesting {
	public interface ISplitTestingService {
		/// <summary>
		/// The new() constraint lets an implementation construct each test type itself.
		/// </summary>
		void AddSplitTest<T>() where T : class, ISplitTest, new();
		T    GetSplitTest<T>() where T : class, ISplitTest, new();
		bool WasAdded<T>()     where T : class, ISplitTest, new();
		void Initialize();

		event Action<ISplitTest> SplitTestRolledFirstTime;
		event Action<ISplitTest> SplitTestFinished;
		event Action<ISplitTest> SplitTestInitialized;
	}
}
