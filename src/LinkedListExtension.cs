/*
 * Removes in place every node of a linked list whose value matches a predicate.
 */
using System;
using System.Collections.Generic;

public static class LinkedListExtension
{
	public static void RemoveAll<T>(this LinkedList<T> list, Predicate<T> predicate)
	{
		LinkedListNode<T> next;
		for(var node = list.First; node != null; node = next) {
			// Read before removal, since a removed node's Next is cleared.
			next = node.Next;
			if(predicate(node.Value)) {
				list.Remove(node);
			}
		}
	}
}
