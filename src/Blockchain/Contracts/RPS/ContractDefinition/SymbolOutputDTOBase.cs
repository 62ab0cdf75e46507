/*
 * Captures a contract call's single string output. Nethereum decodes the ABI-encoded text from the
 * first and only return slot into ReturnValue1.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class SymbolOutputDTO : SymbolOutputDTOBase { }

    [FunctionOutput]
    public partial class SymbolOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("string", "", 1)]
        public virtual string ReturnValue1 { get; set; }
    }
}
