/*
 * A Unity PropertyAttribute that carries no data and serves only as a marker on fields.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute{
    public EnumFlagsAttribute(){

    }
}
