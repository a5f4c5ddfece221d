// A cabinet machine's press effect: the buttons' click effect.
public class MachineClickEffect : ButtonClickEffect {
}
