/*
 * Receives one unnamed uint256 from a contract call. Nethereum fills ReturnValue1 from the first
 * return slot as a BigInteger.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class Total_supplyOutputDTO : Total_supplyOutputDTOBase { }

    [FunctionOutput]
    public partial class Total_supplyOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
