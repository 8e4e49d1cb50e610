/*
 * Empty MonoBehaviour in the TALNETRO namespace, declaring no fields or methods.
 */
using UnityEngine;
using TALNETRO;

namespace TALNETRO
{
    public class PaymentManager : MonoBehaviour
    {
    }
}
