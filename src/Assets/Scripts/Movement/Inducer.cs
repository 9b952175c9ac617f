// Estados alterados que un nodo induce al grupo al llegar (el valor - 1 es el CharacterConds.enumsStatus aplicado).
public class Inducer
{
    public enum inducers
    {
        none, poisoned, slowed, stunned, nullified, burned, frozen, sickness, weakness, blind,
        exhaustion, recovery, focus, vigour, shield, swiftness, lethal, accurate, talent, inmune, discharge, still,
        deadlyPoisoned, levitation
    }
}
