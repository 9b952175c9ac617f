// Constant values shared by the battle code (height of the board plane where characters stand).
public static class Constantes
{
    public const float VALOR_EJE_Y = 101.07f;
}
