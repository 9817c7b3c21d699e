/*
 * Per-format document loading hooks. LoadInitial reads a PListNet dictionary node into a document
 * and returns a DocumentErrorsEnum.
 */
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
	public interface IDeserializeSpecific
	{
		string ErrorInfo { get; }
		DocumentErrorsEnum LoadInitial(DictionaryNode node, IImageDocument document);
		MiplImage LoadImage(string fileName);
		Common.Infrastructure.Enums.Filters DeserializeFilterIdentifier(string filterIdentifier);
		void UpdateCache(IImageDocument document);
	}
}
