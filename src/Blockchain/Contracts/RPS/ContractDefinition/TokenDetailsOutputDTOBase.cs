/*
 * Receives a contract call that returns two unnamed uint256 values. Nethereum uses their order
 * numbers to put the first into ReturnValue1 and the second into ReturnValue2.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class TokenDetailsOutputDTO : TokenDetailsOutputDTOBase { }

    [FunctionOutput]
    public partial class TokenDetailsOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
        [Parameter("uint256", "", 2)]
        public virtual BigInteger ReturnValue2 { get; set; }
    }
}
