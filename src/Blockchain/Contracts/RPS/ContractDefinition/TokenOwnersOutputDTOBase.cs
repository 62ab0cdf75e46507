/*
 * Receives a contract call's single address output. Nethereum decodes the first return slot into
 * ReturnValue1 as an address string.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class TokenOwnersOutputDTO : TokenOwnersOutputDTOBase { }

    [FunctionOutput]
    public partial class TokenOwnersOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("address", "", 1)]
        public virtual string ReturnValue1 { get; set; }
    }
}
