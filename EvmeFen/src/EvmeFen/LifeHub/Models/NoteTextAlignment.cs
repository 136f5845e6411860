/*
 * Lists the four horizontal alignments a note's text can use.
 */
namespace EvmeFen.LifeHub.Models
{
    public enum NoteTextAlignment { Left, Center, Right, Justify }
}
