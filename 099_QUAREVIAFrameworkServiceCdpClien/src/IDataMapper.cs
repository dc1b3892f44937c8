/*
 * Builds a TObject from one data row; Empty supplies the mapper's empty value.
 */
namespace QUAREVIA.Framework.Service.CdpClientContract
{
	public interface IDataMapper<TObject>
	{
		TObject Create(IDataRow dataRow);
		TObject Empty { get; }
	}
}
