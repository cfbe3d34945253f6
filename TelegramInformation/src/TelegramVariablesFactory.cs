/*
 * Factory under a looked-up name that wraps the given data in a TelegramVariablesCollection; data
 * that isn't an ITelegram is passed on as null.
 */
using System.Text;
using BosMon;
using BosMon.Data.Variables;
using BosMon.Data.Telegrams;


internal sealed class TelegramVariablesFactory : IVariablesCollectionFactory
{
	public string Name
	{
		get
		{
			return StringLookup.GetString( -1907471742 );
		}
	}

	public IVariablesCollection CreateCollection( object data )
	{
		return new TelegramVariablesCollection( data as ITelegram );
	}
}
