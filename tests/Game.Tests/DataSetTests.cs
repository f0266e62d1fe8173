/*
 * Runs the data loader's coroutine to its end outside the engine and checks the server list,
 * texts, a level and the world table that it fills.
 */
using System.Collections;
using Xunit;

[Collection("engine")]
public class DataSetTests
{
	static void RunToEnd(IEnumerator routine)
	{
		while (routine.MoveNext())
		{
			// A yielded IEnumerator is a nested routine and is run fully before the outer one goes
			// on; any other yielded value is skipped.
			if (routine.Current is IEnumerator inner)
				RunToEnd(inner);
		}
	}

	[Fact]
	public void StartLoadsShippedTablesAndTexts()
	{
		Engine.local_datapath = Path.Combine(Path.GetTempPath(), "dataset-" + Guid.NewGuid().ToString("N")) + "/";
		Engine.Setting = null;
		RunToEnd(DataSet.LoadDataFromFile(null));

		Assert.Equal(2, DataSet.server.Count);
		Assert.All(DataSet.server, s => Assert.Equal("127.0.0.1", s.ip));
		Assert.Contains(DataSet.server, s => s.state == 0);
		Assert.Equal("OK", DataSet.text("ui_ok"));
		Assert.Equal("no_such_key", DataSet.text("no_such_key"));
		Assert.NotNull(DataSet.GetLevel(1));
		Assert.NotNull(DataSet.world);
	}
}
