/*
 * Receives a contract call's single unnamed uint256 output, which Nethereum decodes into the
 * BigInteger ReturnValue1. Order number 1 marks its place in the returned values.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class PlayersTokenCountOutputDTO : PlayersTokenCountOutputDTOBase { }

    [FunctionOutput]
    public partial class PlayersTokenCountOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
