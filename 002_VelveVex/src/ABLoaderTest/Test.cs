/*
 * Creates a default TsLoadRequest, wraps it in a TsLoader and starts loading it.
 */
namespace ABLoaderTest
{
	internal class Test
	{
		private void Load()
		{
			TsLoadRequest tsLoadRequest = new TsLoadRequest();
			TsLoader tsLoader = TsLoader.Create(tsLoadRequest);
			tsLoader.Load();
		}

		private void LoadAsync()
		{
		}

		private void Loaded(TsLoadObject loadedData)
		{
		}
	}
}
